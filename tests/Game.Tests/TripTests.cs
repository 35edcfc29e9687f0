using System;
using Xunit;

public class TripTests
{
    /// <summary>
    /// Quit in the settings of the first fight: the fight is lost and the map's defeat callback calls
    /// EndGame(0) with no callback. The end of the trip pays a lost trip at layer 1 (4 gold and 1 repute,
    /// cut to 70%: 2 and 0), Continue and the unlock view's close restart to home, and a new launch keeps it.
    /// </summary>
    [Fact]
    public void GivingUpEndsTheTripAndItsGoldAndReputeAreKept()
    {
        string folder = Play.StartAtHome(100, 10);
        Play.Do("click ModeView/BodyPanel/Mode1");
        Play.Do("click WorldSelectView/BodyPanel/Scroll View/Viewport/Content/worldElement1");
        Play.Do("click WorldSelectView/WorldInfoPanel/GoButton");
        Play.Do("wait 5");
        int island = Array.FindIndex(Mode1Control.Layers[1].m_CheckPoints, p => p.type == 0);
        Play.Do("click MapView/Viewport/Content/1_" + island + "/Image");
        Play.Do("click MapView/BodyPanel/ConfirmButton");
        Play.Do("wait 3");
        AdventureData.startTime -= TimeSpan.FromMinutes(5); // the trip has gone on for five minutes
        Play.Do("click BattleMainView/SettingButton");
        Play.Do("click SetViewInGame/BodyPanel/Panel/Button_Quit");
        Play.Do("wait 3");
        Assert.Contains("EndoftripView/BodyPanel/SummerPanel/Image_Rewards/GoldImage/Num \"2\"", Play.Do("show"));
        Assert.Equal(0, Global.SingleDatas.GetValue("FastestVictory")); // a lost trip is no fastest victory
        Play.Do("click EndoftripView/BodyPanel/SummerPanel/ContinueButton");
        Play.Do("click UnlockRewardView/Button");
        Play.Do("wait 3");
        Assert.Contains("PlayerStateView/Top/GoldIcon/GoldNum \"102\"", Play.Do("show"));

        Play.Start(folder);
        string screen = Play.Do("show");
        Assert.Contains("ModeView/BodyPanel/Mode1 [button]", screen);
        Assert.Contains("PlayerStateView/Top/GoldIcon/GoldNum \"102\"", screen);
        Assert.Contains("PlayerStateView/Top/ReputeIcon/ReputeNum \"10\"", screen);
    }
}
