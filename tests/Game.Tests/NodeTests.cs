/*
 * Drives the game through text commands sent with Play.Do ("click", "wait", "show") and checks
 * both the static adventure data and the screen text that "show" returns. Tests reach a node in
 * one of two ways: Start stops on the tutorial's map, while StartAtHome followed by SetSail charts
 * a random voyage. SailTo then finds a link from one node to a lit node in the next layer and
 * sails along it. Because voyage maps are random, SailToAnEventOffering keeps charting new voyages
 * until the wanted event appears.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The map's other nodes (event, shop, tavern), rewards and relics, on the tutorial's map or a voyage's.</summary>
public class NodeTests
{
    static void Start()
    {
        Play.Start();
        Play.Do("click TutorialView/BottomPanel/Button");
        Play.Do("click TutorialView/BottomPanel/Button");
    }

    /// <summary>From home, sets sail on the world: its map is charted at random.</summary>
    static void SetSail(int world = 1)
    {
        Play.Do("click ModeView/BodyPanel/Mode1");
        Play.Do("click WorldSelectView/BodyPanel/Scroll View/Viewport/Content/worldElement" + world);
        Play.Do("click WorldSelectView/WorldInfoPanel/GoButton");
        Play.Do("wait 5");
    }

    /// <summary>Puts the ship before a node the target accepts and sails there on the map; false when the map has none.
    /// Only a node lit from the start can be picked: one fed by nothing but an entry whirlpool stays dark.</summary>
    static bool SailTo(Func<CheckPoint, bool> target)
    {
        // Each node in every layer but the last is paired with the nodes its connectPointIndexs
        // name in layer pointlayer + 1, and SkipLast(1) keeps that lookup inside Layers. When
        // nothing matches, FirstOrDefault yields a tuple of two nulls, which is why q is tested
        // next.
        var (p, q) = Mode1Control.Layers.SkipLast(1).SelectMany(l => l.m_CheckPoints)
            .SelectMany(p => p.connectPointIndexs.Select(i => (p, q: Mode1Control.Layers[p.pointlayer + 1].m_CheckPoints[i])))
            .FirstOrDefault(pq => pq.q.ShowState && target(pq.q));
        if (q == null) return false;
        // Placing the ship on p, the source of the link, is what makes q a node that can be
        // clicked from the ship's position.
        Mode1Control.currentPoint = p;
        Play.Do($"click MapView/Viewport/Content/{q.pointlayer}_{q.pointIndex}/Image");
        Play.Do("click MapView/BodyPanel/ConfirmButton");
        Play.Do("click TutorialView/BottomPanel/Button");
        return true;
    }

    /// <summary>
    /// Chooses by node type alone and drops the found/not-found result, so a map without such a
    /// node goes unnoticed here.
    /// </summary>
    static void SailTo(int type) { SailTo(q => q.type == type); }

    /// <summary>Sets sail on new voyages until the map holds an event island whose event offers the option, and sails there.</summary>
    static void SailToAnEventOffering(int option)
    {
        // Each attempt starts from a fresh home and a newly charted map. If none of the 20 maps
        // matches, the method returns without sailing anywhere.
        for (int voyage = 0; voyage < 20; voyage++)
        {
            Play.StartAtHome(0, 0);
            SetSail();
            // Only the option IDs of the event's first RandomEventOptions entry are searched.
            if (SailTo(q => q.type == 3 && EventConfigDictionary.GetParam(q.PointEventID).RandomEventOptions[0].EventOptionsID.Contains(option)))
                return;
        }
    }

    static void TakeOption(int option)
    {
        // The option is clicked first, and then the ItemButton created under it.
        Play.Do($"click EventView/BodyPanel/OptionsPanel/{option}");
        Play.Do($"click EventView/BodyPanel/OptionsPanel/{option}/ItemButton(Clone)");
    }

    [Fact]
    public void AnEventOptionOpensTheShopWhereACardIsBought()
    {
        SailToAnEventOffering(1302);
        TakeOption(1302);
        // The card is read before buying so that its ID can later be matched against the last card
        // of AdventureData.Cards.
        Card offered = ViewBase<ShopView>.Instance.transform.Find("BodyPanel/ItemSets/ItemSet(Clone)/Item").GetComponent<CardView>().GetBattleCardModel().Card;
        Play.Do("click ShopView/BodyPanel/ItemSets/ItemSet(Clone)/Item");
        Play.Do("click ShopView/BodyPanel/ItemSets/ItemSet(Clone)/ItemButton");
        Assert.Equal(offered.ID, AdventureData.Cards.Last().Card.ID);
        string shown = Play.Do("show");
        Assert.Contains("ItemSet(Clone)/ItemButton/Text \"Sold out\"", shown);
        // The expected coins are 50 minus the card's listed price; for a price of 30, the screen
        // should read CoinsNum "20".
        Assert.Contains($"CoinsNum \"{50 - CardsFallDictionary.GetParam(offered.ID).Price}\"", shown);
        Assert.Contains("Cards/NumImage/Text \"9\"", shown);
        Play.Do("click ShopView/BodyPanel/Leave");
        shown = Play.Do("show");
        Assert.DoesNotContain("EventView/", shown); // the option's last effect closes the event
        Assert.Contains("MapView/", shown);
    }

    [Fact]
    public void AnEventFightWonShowsItsNextEventWhoseOptionLeadsBackToTheMap()
    {
        SailToAnEventOffering(2102);
        TakeOption(2102);
        Play.Do("wait 5");
        Play.Fight();
        Assert.Contains("EventView/BodyPanel/Text \"The pirates are beaten. Their hold is yours.\"", Play.Do("wait 3") + Play.Do("show"));
        // Coins are read just before option 1 is taken, so the check isolates that option's payout
        // of 20.
        int coins = AdventureData.Coins.GetValue();
        TakeOption(1);
        Assert.Equal(coins + 20, AdventureData.Coins.GetValue());
        string shown = Play.Do("show");
        Assert.DoesNotContain("EventView/", shown);
        Assert.Contains("MapView/", shown);
    }

    [Fact]
    public void TheTavernRemovesTheChosenCard()
    {
        Start();
        SailTo(1);
        Play.Do("click TavernView/BodyPanel/ItemSet4");
        Play.Do("click TutorialView/BottomPanel/Button");
        BattleCardModel chosen = UpgradeOrRemoveCardsView.Instance.cardBrowseGBs[4].GetBattleCardModel();
        // "#5" names the fifth Card(Clone) sibling, the same card as cardBrowseGBs[4] read above,
        // since that index counts from zero.
        Play.Do("click UpgradeOrRemoveCardsView/BodyPanel/ScrollView/Viewport/Content/Card(Clone)#5");
        // Tapped and looked at 0.3 s later: the card still shows while the consume animation plays.
        GameObject.Find("Canvas").transform.Find("UpgradeOrRemoveCardsView/BodyPanel/ConfirmButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        // The button was invoked directly rather than through Play.Do, so only these 0.3 s pass
        // before the screen is read.
        Engine.Run(0.3f);
        Assert.Matches(@"CommonAnimatorView/\S+/Shuffle/Card_Type/Card\(Clone\)", Play.Do("show"));
        Play.Do("wait 2");
        Play.Do("click UpgradeOrRemoveCardsView/BodyPanel/CloseButton");
        Assert.DoesNotContain(chosen, AdventureData.Cards);
        string shown = Play.Do("show");
        Assert.Contains("CoinsNum \"0\"", shown); // the first removal costs 50
        Assert.Contains("Cards/NumImage/Text \"7\"", shown);
    }

    [Fact]
    public void WorldTwosFirstWonFightGivesTheRewardPicked()
    {
        Play.StartAtHome(300, 100);
        SetSail(2); // Go buys the locked world first, then sets sail
        Play.Do("click WorldSelectView/WorldInfoPanel/GoButton");
        Play.Do("wait 5");
        Play.Do("click MapView/Viewport/Content/1_0/Image");
        Play.Do("click MapView/BodyPanel/ConfirmButton");
        Play.Do("wait 5");
        Play.Fight();
        Transform offered = ViewBase<RewardView>.Instance.transform.Find("BodyPanel/Horizontal/CommonAnimator(Clone)/Shuffle/Card_Type").GetChild(0);
        // A reward is either a card or a relic, and the child's name decides which model is taken.
        // That lets one Assert.Contains search both lists through Concat<object>.
        object reward = offered.name == "Card(Clone)" ? offered.GetComponent<CardView>().GetBattleCardModel() : offered.GetComponent<RelicsView>().Relics;
        string pick = "RewardView/BodyPanel/Horizontal/CommonAnimator(Clone)/Shuffle/Card_Type/" + offered.name;
        Play.Do("click " + pick);
        Play.Do($"click {pick}/Button");
        Play.Do("wait 2");
        Assert.Contains(reward, AdventureData.Cards.Concat<object>(AdventureData.Relics));
        // The reward pick brings the total of cards plus relics to 9.
        Assert.Equal(9, AdventureData.Cards.Count + AdventureData.Relics.Count);
        Assert.Contains("MapView/", Play.Do("show"));
    }

    [Fact]
    public void WithFullSlotsABoughtRelicReplacesTheChosenOneAndItsDiscountEnds()
    {
        Start();
        // Relics with IDs 1 to 5 fill all five slots, so buying another relic has to replace one
        // of them.
        for (int id = 1; id <= 5; id++) AdventureControl.Instance.AddRelics(RelicsDictionary.GetParam(id)); // 5: shop prices -10%
        AdventureControl.Instance.ChangeCoin(50);
        Play.Do("wait 1");
        SailTo(2);
        // Reads the first shop price on screen, matching the digits that follow
        // "ItemSet(Clone)/ItemButton/Text".
        int Price() => int.Parse(Regex.Match(Play.Do("show"), @"ItemSet\(Clone\)/ItemButton/Text ""(\d+)").Groups[1].Value);
        int discounted = Price();
        Play.Do("click ShopView/BodyPanel/ItemSets/ItemSet(Clone)#4/Item");
        Play.Do("click ShopView/BodyPanel/ItemSets/ItemSet(Clone)#4/ItemButton");
        // The fifth relic, in slot 5, is the one chosen to give way.
        Play.Do("click RelicsBrowseView/BodyPanel/Horizontal/Relics(Clone)#5");
        Play.Do("click RelicsBrowseView/BodyPanel/Button");
        // Index 4 is the place the replaced relic held, and the bought relic must not be relic 5.
        Relics bought = AdventureData.Relics[4];
        Assert.NotEqual(5, bought.ID);
        // Once relic 5 is gone, the discount field reads 100.
        Assert.Equal(100, AdventureData.Event_ShopDiscountsImprove);
        string shown = Play.Do("show");
        Assert.Contains($"Relies/Slot5/{bought.name} ", shown);
        // Coins stand at 100 before the purchase and the price is cut by integer arithmetic. For
        // example, Buy 50 gives 50 * 90 / 100 = 45, and the screen shows CoinsNum "55".
        Assert.Contains($"CoinsNum \"{100 - bought.Buy * 90 / 100}\"", shown);
    }

    [Fact]
    public void Hero1005sTavernFusesTwoCardsIntoOne()
    {
        Play.StartAtHome(300, 0);
        foreach (string command in new[] { "click ModeView/BodyPanel/HeroButton", "click HeroSelectView/BodyPanel/HeroSelect/Viewport/Content/1005",
            "click HeroSelectView/BodyPanel/Button_Buy", "click MessageView_BuyHero/Button_Buy", "click HeroSelectView/BodyPanel/Button_Back" })
            Play.Do(command);
        SetSail();
        SailTo(1);
        // Hero 1005's tavern labels its fourth item set "Fusion" instead of a plain removal.
        Assert.Contains("ItemSet4/RemoveCard/Text \"Fusion\"", Play.Do("show"));
        Play.Do("click TavernView/BodyPanel/ItemSet4");
        // Two of the three melee cards (2001): the one tag they share draws the world's only melee card.
        Play.Do("click FusionView/BodyPanel/ScrollView/Viewport/Content/Card(Clone)");
        // The first and fourth cards in the list are the two picked for fusion.
        Play.Do("click FusionView/BodyPanel/ScrollView/Viewport/Content/Card(Clone)#4");
        Play.Do("click FusionView/BodyPanel/ConfirmButton");
        Play.Do("wait 2");
        Play.Do("click FusionView/BodyPanel/CloseButton");
        // The deck is compared in order: seven card IDs remain after the two picked cards become
        // one.
        Assert.Equal(new[] { 1001, 3002, 3001, 2001, 3002, 1001, 2001 }, AdventureData.Cards.Select(c => c.Card.ID));
        string shown = Play.Do("show");
        Assert.Contains("CoinsNum \"0\"", shown); // paid as a removal: 50
        Assert.Contains("Cards/NumImage/Text \"7\"", shown);
    }
}
