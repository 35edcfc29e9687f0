using System;
using Xunit;

public class BattleTests
{
    /// <summary>From a new start: the tutorial map, a battle island of the first layer, its confirm, past the battle tutorial.</summary>
    private static void EnterBattle()
    {
        Play.Start();
        Play.Do("click TutorialView/BottomPanel/Button");
        int island = Array.FindIndex(Mode1Control.Layers[1].m_CheckPoints, p => p.type == 0);
        Play.Do("click MapView/Viewport/Content/1_" + island + "/Image");
        Play.Do("click MapView/BodyPanel/ConfirmButton");
        Play.Do("wait 3");
        Play.Do("click TutorialView/BottomPanel/Button");
        Play.Do("wait 1");
        Play.Do("click TutorialView/BottomPanel/Button");
        Play.Do("wait 3");
    }

    private static CharacterView FirstEnemy() { return BattleControl.Instance._battleEnemyViews[0]; }

    [Fact]
    public void CardDraggedOntoAnEnemyHurtsIt()
    {
        EnterBattle();
        CharacterView enemy = FirstEnemy();
        int health = enemy.characterInBattleModel.health.GetValue();
        // The tutorial deck is not shuffled: the first card is a 6-damage melee attack.
        Assert.Contains("CardSlot/Card(Clone)/Shuffle/Card_Type/Attack/Text \"6\"", Play.Do("show"));
        Play.Do("drag BattleDeckView/HandCardDeck/CardSlot/Card(Clone) " + enemy.name);
        Assert.Equal(health - 6, enemy.characterInBattleModel.health.GetValue());
        Assert.Contains("\"" + (health - 6) + "/" + health + "\"", Play.Do("show"));
    }

    [Fact]
    public void FightPlayedCardByCardIsWon()
    {
        EnterBattle();
        for (int turn = 0; turn < 10 && BattleControl.Instance._battleEnemyViews.Count > 0; turn++)
        {
            for (int slot = 1; slot <= 5 && BattleControl.Instance._battleEnemyViews.Count > 0; slot++)
                Play.Do("drag BattleDeckView/HandCardDeck/CardSlot" + (slot > 1 ? "#" + slot : "") + "/Card(Clone) " + FirstEnemy().name);
            if (Global.Inbattle) Play.Do("click BattleMainView/EndTurnButton");
            Play.Do("wait 8");
        }
        string screen = Play.Do("show");
        Assert.Contains("RewardView/", screen);
        Assert.DoesNotContain("BattleDeckView/", screen);
    }
}
