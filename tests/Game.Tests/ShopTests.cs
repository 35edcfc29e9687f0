/*
 * Drives the game through Play's text commands and checks both the screen dump and Global's saved
 * state after gold and money purchases. Money purchases run inside Online. Each test starts at
 * home with 1000 gold, so the balances give prices: 700 left means hero 1002 cost 300, 850 means
 * the upgrade cost 150, and 1500 means the pouch added 500.
 */
using System;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Path prefixes for the hero select and main shop panels, joined to item and button names in
    /// the clicks.
    /// </summary>
    private const string Hero = "HeroSelectView/BodyPanel/", Shop = "MainShopView/BodyPanel/InfoPanel/Viewport/Content/";

    [Fact]
    public void BuyingAHeroWithGoldUnlocksItAndShowsItAtHome()
    {
        Play.StartAtHome(1000, 100);
        Play.Do("click ModeView/BodyPanel/HeroButton");
        Play.Do("click " + Hero + "HeroSelect/Viewport/Content/1002");
        Play.Do("click " + Hero + "Button_Buy");
        // The first Button_Buy only opens the gold dialog; the hero is bought once it is confirmed
        // here.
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
        // Relaunching from the folder StartAtHome returned means the unlock and the 850 gold must
        // survive a restart.
        Play.Start(folder);
        Assert.Equal(1, Global.UnlockDatas.GetValue("Shop_9012"));
        Assert.Equal(850, Global.Gold);
    }

    /// <summary>With a network (money prices need one); the store is set back to unpaid after.</summary>
    private static void Online(Action run)
    {
        Environment.SetEnvironmentVariable("UNITY_NETWORK", "1");
        // The finally block resets both even when an assertion throws, so later tests never
        // inherit the network or a paid store.
        try { run(); }
        finally { Environment.SetEnvironmentVariable("UNITY_NETWORK", null); Android.Activity.TestPaid = false; }
    }

    [Fact]
    public void AMoneyPurchaseEndsUnpaid() => Online(() =>
    {
        Play.StartAtHome(1000, 100);
        Play.Do("click ModeView/BodyPanel/ShopButton");
        Play.Do("click " + Shop + "CoinsContent/MainShopItem(Clone)/Button");
        // Gold is unchanged and no WaitView remains, so an unpaid reply leaves nothing pending.
        Assert.Equal(1000, Global.Gold);
        Assert.DoesNotContain("WaitView", Play.Do("show"));
        // The same tap with a store that answers paid grants the pouch: the tap did reach the store.
        Android.Activity.TestPaid = true;
        Play.Do("click " + Shop + "CoinsContent/MainShopItem(Clone)/Button");
        Assert.Equal(1500, Global.Gold);
    });

    [Fact]
    public void AHeroSoldForMoneyGoesStraightToTheStoreAndEndsUnpaid() => Online(() =>
    {
        Play.StartAtHome(1000, 100);
        Play.Do("click ModeView/BodyPanel/HeroButton");
        Play.Do("click " + Hero + "HeroSelect/Viewport/Content/1006");
        Assert.Contains(Hero + "Button_Buy/Text \"$ 2.99\"", Play.Do("show"));
        Play.Do("click " + Hero + "Button_Buy");
        // While the store answers unpaid, the hero stays locked.
        Assert.Equal(0, Global.UnlockDatas.GetValue("Hero_1006"));
        Assert.DoesNotContain("MessageView_BuyHero", Play.Do("show")); // no gold dialog: item 1006 is sold by the store
        Android.Activity.TestPaid = true;
        Play.Do("click " + Hero + "Button_Buy");
        Assert.Equal(1, Global.UnlockDatas.GetValue("Hero_1006"));
        Assert.Equal(1000, Global.Gold);
    });
}
