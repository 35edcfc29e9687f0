using Xunit;

public class HomeTests
{
    /// <summary>Plays into the tutorial, ends it as the end of the trip does (flag, gold, repute, QuickSave), then starts again.</summary>
    private static string StartWithFinishedTutorial()
    {
        string folder = Play.Start();
        Global.InAdventure = false;
        Global.SingleDatas.SetData("Tutorial_AllFinish", 1);
        Global.SingleDatas.SetData("Gold", 1234);
        Global.SingleDatas.SetData("Repute", 321);
        Utils_GameSave.Instance.QuickSave();
        Play.Start(folder);
        return Play.Do("show");
    }

    [Fact]
    public void FinishedTutorialSaveStartsAtHome()
    {
        string screen = StartWithFinishedTutorial();
        Assert.DoesNotContain("MapView/", screen);
        Assert.Contains("ModeView/BodyPanel/HeroInfoText \"Corsair\"", screen);
        Assert.Contains("PlayerStateView/Top/GoldIcon/GoldNum \"1234\"", screen);
        Assert.Contains("PlayerStateView/Top/ReputeIcon/ReputeNum \"321\"", screen);
    }

    [Fact]
    public void Mode1OpensWorldSelectAndBackReturnsHome()
    {
        StartWithFinishedTutorial();
        Play.Do("click ModeView/BodyPanel/Mode1");
        Assert.Contains("WorldSelectView/BodyPanel/Button_Back", Play.Do("show"));
        Play.Do("click WorldSelectView/BodyPanel/Button_Back");
        string screen = Play.Do("show");
        Assert.DoesNotContain("WorldSelectView/", screen);
        Assert.Contains("ModeView/BodyPanel/Mode1 [button]", screen);
    }
}
