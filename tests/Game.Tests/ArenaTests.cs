using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ArenaTests
{
    [Fact]
    public void FloorWonOffersLootWhoseChoiceLeadsOn()
    {
        // The arena opens at start only when it was the last mode played.
        string folder = Play.StartAtHome(1234, 321);
        PlayerPrefs.SetInt("LastMode", 2);
        Play.Start(folder);
        Play.Do("click ArenaMainView/BodyPanel/Button_Play");
        Play.Do("wait 6");
        Assert.Contains("BattleMainView/ArenaFlag/Text \"1\"", Play.Do("show"));
        for (int turn = 0; turn < 10 && Global.Inbattle; turn++)
        {
            for (int slot = 1; slot <= 5 && BattleControl.Instance._battleEnemyViews.Count > 0; slot++)
                Play.Do("drag BattleDeckView/HandCardDeck/CardSlot" + (slot > 1 ? "#" + slot : "") + "/Card(Clone) " + BattleControl.Instance._battleEnemyViews[0].name);
            Play.Do(Global.Inbattle ? "click BattleMainView/EndTurnButton" : "wait 1");
            Play.Do("wait 8");
        }
        string loot = Play.Do("show");
        Assert.Contains("LootActionView/BodyPanel/ItemView(Clone)/ItemSlot/CommonAnimator/Shuffle/Card_Type/ArenaShop [image 512512] [click]", loot);
        // Slot 0 is drawn from the first three options of the floor's row, the other two from the rest.
        Assert.Contains("OptionsPanel/ItemView(Clone)/ItemSlot/CommonAnimator/Shuffle/Card_Type/1501 ", loot);
        string coins = Regex.Match(loot, @"(LootActionView/BodyPanel/OptionsPanel/ItemView\(Clone\)(#\d)?)/ItemSlot/CommonAnimator/Shuffle/Card_Type/1503 ").Groups[1].Value;
        int before = AdventureData.Coins.GetValue();
        Play.Do("click " + coins + "/ItemSlot/CommonAnimator/Shuffle/Card_Type/1503");
        Play.Do("click " + coins + "/ItemButton");
        Play.Do("wait 8");
        Assert.Equal(before + 30, AdventureData.Coins.GetValue());
        string next = Play.Do("show");
        Assert.DoesNotContain("LootActionView/", next);
        // The next floor's fight, unless this floor drew the event of its ten.
        Assert.True(next.Contains("BattleMainView/ArenaFlag/Text \"2\"") || next.Contains("EventView/"), next);
    }
}
