using Xunit;

public class TutorialTests
{
    /// <summary>
    /// A new player's first fight, led by the tutorial: the hero and enemy hints, the card to drag,
    /// the end-turn hint once the hand is played out, then the fight to its reward.
    /// </summary>
    [Fact]
    public void TheFirstBattleIsPlayedThroughItsHints()
    {
        Play.Start();
        Play.Do("click TutorialView/BottomPanel/Button");
        Play.Do("click TutorialView/BottomPanel/Button");
        Play.Do("click MapView/Viewport/Content/1_0/Image");
        Play.Do("click MapView/BodyPanel/ConfirmButton");
        Assert.Contains("TutorialView/BottomPanel/Text \"This is you.", Play.Do("wait 3") + Play.Do("show"));
        Play.Do("click TutorialView/BottomPanel/Button");
        Play.Do("wait 1");
        Play.Do("click TutorialView/BottomPanel/Button");
        Assert.Contains("DragAndDrop/Card/Card/", Play.Do("wait 5") + Play.Do("show"));
        for (int slot = 1; slot <= 5; slot++)
            Play.Do("drag BattleDeckView/HandCardDeck/CardSlot" + (slot > 1 ? "#" + slot : "") + "/Card(Clone) " + BattleControl.Instance._battleEnemyViews[0].name);
        string screen = Play.Do("show");
        Assert.DoesNotContain("DragAndDrop", screen);
        Assert.Contains("TipView/NoTittleTip/Image/Text \"When you are done, end your turn here.\"", screen);
        for (int turn = 0; turn < 10 && Global.Inbattle; turn++)
        {
            Play.Do("click BattleMainView/EndTurnButton");
            Play.Do("wait 8");
            for (int slot = 1; slot <= 5 && Global.Inbattle; slot++)
                Play.Do("drag BattleDeckView/HandCardDeck/CardSlot" + (slot > 1 ? "#" + slot : "") + "/Card(Clone) " + BattleControl.Instance._battleEnemyViews[0].name);
        }
        Assert.Contains("RewardView/", Play.Do("wait 3") + Play.Do("show"));
    }

    /// <summary>At home the settings' Quit button is "Replay tutorial", and it starts the tutorial map again.</summary>
    [Fact]
    public void ReplayTutorialFromTheHomeSettings()
    {
        Play.StartAtHome(0, 0);
        Play.Do("click PlayerStateView/Top/SetButton");
        Assert.Contains("Button_Quit/Text \"Replay tutorial\"", Play.Do("show"));
        Play.Do("click SetView/BodyPanel/Panel/Button_Quit");
        Assert.Contains("TutorialView/BottomPanel/Text \"This is the sea chart.", Play.Do("wait 5") + Play.Do("show"));
        Assert.Equal(0, Global.SingleDatas.GetValue("Tutorial_AllFinish"));
    }
}
