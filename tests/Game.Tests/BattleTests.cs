using System;
using System.Text.RegularExpressions;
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

    /// <summary>
    /// World 1's first stage: from a layer-9 island the ship sails to the boss, the fight is won, the
    /// reward taken, and BossOverView's Continue starts the level's next stage on a new map.
    /// </summary>
    [Fact]
    public void BossWonThenContinueStartsTheNextStage()
    {
        Play.StartAtHome(0, 0);
        Play.Do("click ModeView/BodyPanel/Mode1");
        Play.Do("click WorldSelectView/BodyPanel/Scroll View/Viewport/Content/worldElement1");
        Play.Do("click WorldSelectView/WorldInfoPanel/GoButton");
        Play.Do("wait 5");
        Mode1Control.currentPoint = Array.Find(Mode1Control.Layers[9].m_CheckPoints, p => p.connectPointIndexs.Length > 0);
        Play.Do("click MapView/Viewport/Content/10_0/Image");
        Play.Do("click MapView/BodyPanel/ConfirmButton");
        Play.Do("wait 6");
        Assert.Equal(3, Global.AdventureData.GetValue("BossTeam"));
        Play.Fight();
        string pick = Regex.Match(Play.Do("show"), @"(RewardView/\S+/Card_Type/\S+) \[click\]").Groups[1].Value;
        Play.Do("click " + pick);
        Play.Do("click " + pick + "/Button");
        Assert.Contains("BossOverView/BodyPanel/Continue/Image [click]", Play.Do("wait 3") + Play.Do("show"));
        Play.Do("click BossOverView/BodyPanel/Continue/Image");
        Play.Do("click BossOverView/BodyPanel/Continue/Button");
        string screen = Play.Do("wait 5") + Play.Do("show");
        Assert.DoesNotContain("BossOverView/", screen);
        Assert.Contains("MapView/BottomBackGround/Bottom/Text \"Stage 2\"", screen);
        Assert.Equal(1000, Mode1Control.StageID);
    }

    [Fact]
    public void CardPickedFromTheDrawPileLandsInTheHand()
    {
        // The Gunner's deck holds Rummage, dealt first: it opens a draw-pile picker, then the hand's upgrade picker.
        Play.StartAtHome(1000, 100);
        foreach (string command in new[] { "click ModeView/BodyPanel/HeroButton", "click HeroSelectView/BodyPanel/HeroSelect/Viewport/Content/1002",
            "click HeroSelectView/BodyPanel/Button_Buy", "click MessageView_BuyHero/Button_Buy", "click HeroSelectView/BodyPanel/Button_Back", "click ModeView/BodyPanel/Mode1",
            "click WorldSelectView/BodyPanel/Scroll View/Viewport/Content/worldElement1", "click WorldSelectView/WorldInfoPanel/GoButton", "wait 5" })
            Play.Do(command);
        int island = Array.FindIndex(Mode1Control.Layers[1].m_CheckPoints, p => p.type == 0);
        Play.Do("click MapView/Viewport/Content/1_" + island + "/Image");
        Play.Do("click MapView/BodyPanel/ConfirmButton");
        Play.Do("wait 6");
        Play.Do("drag BattleDeckView/HandCardDeck/CardSlot/Card(Clone) " + FirstEnemy().name);
        BattleCardModel picked = UpgradeOrRemoveCardsView.Instance.cardBrowseGBs[0].GetBattleCardModel();
        Play.Do("click UpgradeOrRemoveCardsView/BodyPanel/ScrollView/Viewport/Content/Card(Clone)");
        Play.Do("click UpgradeOrRemoveCardsView/BodyPanel/ConfirmButton");
        Assert.Contains(picked, BattleDeckView.Instance.GetAllHandCard());
    }

    [Fact]
    public void CardDroppedOnTheDrawPileGoesBackToTheHandAndThenHurtsAnEnemy()
    {
        EnterBattle();
        CharacterView enemy = FirstEnemy();
        int health = enemy.characterInBattleModel.health.GetValue();
        Play.Do("drag BattleDeckView/HandCardDeck/CardSlot/Card(Clone) BattleDeckView/DrawCardDeck/Deck_Back1");
        // The tutorial deck is not shuffled: the first card is a 6-damage melee attack.
        Assert.Contains("CardSlot/Card(Clone)/Shuffle/Card_Type/Attack/Text \"6\"", Play.Do("show"));
        Play.Do("drag BattleDeckView/HandCardDeck/CardSlot/Card(Clone) " + enemy.name);
        Assert.Equal(health - 6, enemy.characterInBattleModel.health.GetValue());
        Assert.Contains("\"" + (health - 6) + "/" + health + "\"", Play.Do("show"));
    }

    /// <summary>An enemy's turn is a weighted pick: an action weighted 0 is never the one drawn.</summary>
    [Fact]
    public void AnEnemyActionWeightedZeroIsNeverDrawn()
    {
        EnemyControl control = new UnityEngine.GameObject().AddComponent<EnemyControl>();
        EnemyAction never = new EnemyAction { ActionProbability = 0 }, always = new EnemyAction { ActionProbability = 1 };
        for (int i = 0; i < 40; i++)
            Assert.Same(always, control.GetRandomEnemyAction(new[] { never, always }));
    }
}
