using System;
using Xunit;

public class ShopTests
{
    private const string Hero = "HeroSelectView/BodyPanel/", Shop = "MainShopView/BodyPanel/InfoPanel/Viewport/Content/";

    [Fact]
    public void BuyingAHeroWithGoldUnlocksItAndShowsItAtHome()
    {
        Play.StartAtHome(1000, 100);
        Play.Do("click ModeView/BodyPanel/HeroButton");
        Play.Do("click " + Hero + "HeroSelect/Viewport/Content/1002");
        Play.Do("click " + Hero + "Button_Buy");
        Play.Do("click MessageView_BuyHero/Button_Buy");
        Play.Do("click " + Hero + "Button_Back");
        string screen = Play.Do("show");
        Assert.Equal(1, Global.UnlockDatas.GetValue("Hero_1002"));
        Assert.Contains("GoldNum \"700\"", screen);
        Assert.Contains("ModeView/BodyPanel/HeroInfoText \"Gunner\"", screen);
    }

    [Fact]
    public void AnUpgradeBoughtWithGoldIsKeptAfterARestart()
    {
        string folder = Play.StartAtHome(1000, 100);
        Play.Do("click ModeView/BodyPanel/ShopButton");
        Play.Do("click " + Shop + "UpgradeContent/MainShopItem(Clone)#2/Button_Icon");
        Play.Do("click MessageView_BuyUpgrade/Button_Buy");
        Play.Start(folder);
        Assert.Equal(1, Global.UnlockDatas.GetValue("Shop_9012"));
        Assert.Equal(850, Global.Gold);
    }

    [Fact]
    public void AMoneyPurchaseEndsUnpaid()
    {
        Environment.SetEnvironmentVariable("UNITY_NETWORK", "1");
        try
        {
            Play.StartAtHome(1000, 100);
            Play.Do("click ModeView/BodyPanel/ShopButton");
            Play.Do("click " + Shop + "CoinsContent/MainShopItem(Clone)/Button");
            Assert.Equal(1000, Global.Gold);
            Assert.DoesNotContain("WaitView", Play.Do("show"));
            // The same tap with a store that answers paid grants the pouch: the tap did reach the store.
            Android.Activity.TestPaid = true;
            Play.Do("click " + Shop + "CoinsContent/MainShopItem(Clone)/Button");
            Assert.Equal(1500, Global.Gold);
        }
        finally { Environment.SetEnvironmentVariable("UNITY_NETWORK", null); Android.Activity.TestPaid = false; }
    }
}
