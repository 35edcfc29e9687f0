/*
 * Checks the home screen of a save whose tutorial is finished: it shows the default hero's name
 * and the gold and repute written into the save, and Mode1 opens world select, whose Back returns
 * home.
 */
using Xunit;

public class HomeTests
{
    /// <summary>
    /// Gold 1234 and repute 321 differ, so each label's number can be told apart in the asserts
    /// below.
    /// </summary>
    private static string StartWithFinishedTutorial()
    {
        Play.StartAtHome(1234, 321);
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
