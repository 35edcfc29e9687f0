using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ArenaTests
{
    /// <summary>The arena's first floor, from home, fought card by card to its loot.</summary>
    private static string WinTheFirstFloor()
    {
        // The arena opens at start only when it was the last mode played.
        string folder = Play.StartAtHome(1234, 321);
        PlayerPrefs.SetInt("LastMode", 2);
        Play.Start(folder);
        Play.Do("click ArenaMainView/BodyPanel/Button_Play");
        Play.Do("wait 6");
        Assert.Contains("BattleMainView/ArenaFlag/Text \"1\"", Play.Do("show"));
        Play.Fight();
        return Play.Do("show");
    }

    [Fact]
    public void FloorWonOffersLootWhoseChoiceLeadsOn()
    {
        string loot = WinTheFirstFloor();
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

    /// <summary>The arena shop shows its prices with Merchant's Seal's discount and charges what it shows.</summary>
    [Fact]
    public void TheArenaShopChargesThePriceItShows()
    {
        WinTheFirstFloor();
        AdventureControl.Instance.AddRelics(RelicsDictionary.GetParam(5)); // Merchant's Seal: prices -10%
        Play.Do("click LootActionView/BodyPanel/ItemView(Clone)/ItemSlot/CommonAnimator/Shuffle/Card_Type/ArenaShop");
        Play.Do("click LootActionView/BodyPanel/ItemView(Clone)/ItemButton");
        Play.Do("wait 3");
        string shop = Play.Do("show");
        Match item = Regex.Match(shop, @"(ArenaShopView/BodyPanel/ItemSets/ItemView\(Clone\)(#\d)?)/ItemButton/Text ""(\d+)""");
        int before = AdventureData.Coins.GetValue(), shown = int.Parse(item.Groups[3].Value);
        Play.Do("click " + item.Groups[1].Value + "/ItemSlot/CommonAnimator/Shuffle/Card_Type/Card(Clone)");
        Play.Do("click " + item.Groups[1].Value + "/ItemButton");
        Assert.True(before >= shown, shop);
        Assert.Equal(before - shown, AdventureData.Coins.GetValue());
    }
}
