/*
 * Picks random rewards for an adventure. It chooses a reward category from weighted config values,
 * then concrete cards or relics from the drop tables. Candidates are filtered by unlock state,
 * current world, the way they are obtained, and type or rarity. Cards and relics already shown are
 * then removed using lists in AdventureData. When nothing unseen remains, the rarity-based pickers
 * step down one rarity at a time and, at the lowest, fall back to the Showing lists. Each pick is
 * recorded in AdventureData so later calls avoid it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Utils_Reward{
	public static int MathfReward(RewardConfig rewardConfig){
		// Weights are ordered common, rare and legendary card, then the same three for relics.
		// MathfOne's result is offset by one, so a zero-based pick becomes a category starting at
		// 1.
		int[] weight = new int[6];
		weight[0] =rewardConfig.commonCard;
		weight[1] =rewardConfig.rareCard;
		weight[2] =rewardConfig.legendaryCard;
		weight[3] =rewardConfig.commonRelics;
		weight[4] =rewardConfig.rareRelics;
		weight[5] =rewardConfig.legendaryRelics;
		return Utils_Mathf.MathfOne (weight) + 1;
	}
	public static int MathfCardReward(RewardConfig rewardConfig){
		int[] weight = new int[3];
		weight[0] =rewardConfig.commonCard;
		weight[1] =rewardConfig.rareCard;
		weight[2] =rewardConfig.legendaryCard;
		return Utils_Mathf.MathfOne (weight) + 1;
	}
	public static int MathfRelicsReward(RewardConfig rewardConfig){
		int[] weight = new int[3];
		weight[0] =rewardConfig.commonRelics;
		weight[1] =rewardConfig.rareRelics;
		weight[2] =rewardConfig.legendaryRelics;
		return Utils_Mathf.MathfOne (weight) + 1;
	}

	public static Card GetRewardCardByType(int type,int upgradeChance = 0,int CardGetWay = (int)global::CardGetWay.GetInBattle)
	{
		List<CardsFall> all =CardsFallDictionary.GetParamList();
		List<CardsFall> newList =null;
		Card  retcard =null;
		int min = 0;
		int max = 0;
		// The bounds are exclusive: Normal accepts types strictly between 0 and UNIVERSAL, None
		// those between 0 and None, and any other type only itself, since type 5 gives min 4 and
		// max 6.
		if (type == (int)CardType.Normal) {
			min = 0;
			max = (int)CardType.UNIVERSAL;
		} else if (type == (int)CardType.None) {
			min = 0;
			max = (int)CardType.None;
		} else
		{
			min = (int)type - 1;
			max = (int)type + 1;
		}
		// A CardGetWay without a case leaves the whole table in the pool.
		switch (CardGetWay)
		{
			case (int)global::CardGetWay.GetByEnemy:all = all.FindAll(cf => cf.UnlockState == 1 && cf.Worlds.Contains(Global.World) && (int)CardDictionary.GetParam(cf.ID).CardType < max && (int)CardDictionary.GetParam(cf.ID).CardType > min && cf.GetByEnemy == 1 && cf.ID < 10000); break;
			case (int)global::CardGetWay.GetByShop:all = all.FindAll(cf => cf.UnlockState == 1 && cf.Worlds.Contains(Global.World) && (int)CardDictionary.GetParam(cf.ID).CardType < max && (int)CardDictionary.GetParam(cf.ID).CardType > min && cf.GetByShop == 1 && cf.ID < 10000); break;
			case (int)global::CardGetWay.GetByEvent:all = all.FindAll(cf => cf.UnlockState == 1 && cf.Worlds.Contains(Global.World) && (int)CardDictionary.GetParam(cf.ID).CardType < max && (int)CardDictionary.GetParam(cf.ID).CardType > min && cf.GetByEvent == 1 && cf.ID < 10000); break;
			case (int)global::CardGetWay.GetInBattle:all = all.FindAll(cf => cf.UnlockState == 1 && cf.Worlds.Contains(Global.World) && (int)CardDictionary.GetParam(cf.ID).CardType < max && (int)CardDictionary.GetParam(cf.ID).CardType > min && cf.GetInBattle == 1 && cf.ID < 10000); break;
		}


		// Both shown lists hold CardsFall entries, which CalUpgrade adds for every pick.
		newList = all.FindAll(x=> !AdventureData.ShowCards.Contains(x));

		// When every card has been shown, this falls back to cards not in ShowingCards. If that is
		// empty as well, the whole filtered pool is used.
		if(newList.Count == 0){
			newList = all.FindAll(x=> !AdventureData.ShowingCards.Contains(x));
		}
		if(newList.Count == 0){
			newList = all;
		}
		// Range_Reward(0, Count) supplies the index into the chosen pool.
		CardsFall cardsFall = newList[Utils_Mathf.Range_Reward (0, newList.Count)];

		retcard = CalUpgrade (upgradeChance, cardsFall);
		return retcard;
	}	
	public static Card GetRewardCard(int rare,RewardConfig rewardConfig,int CardGetWay)
	{
		List<CardsFall> all =CardsFallDictionary.GetParamList();
		List<CardsFall> newList =null;
		Card  retcard =null;
		// Only the enemy, shop and event ways filter here. Any other value keeps the whole table,
		// rarity included.
		switch (CardGetWay)
		{
			case (int)global::CardGetWay.GetByEnemy:all = all.FindAll(cf => cf.UnlockState == 1 && cf.Worlds.Contains(Global.World) && cf.CardRareDegree == rare && cf.GetByEnemy == 1 && cf.ID < 10000); break;
			case (int)global::CardGetWay.GetByShop:all = all.FindAll(cf => cf.UnlockState == 1 && cf.Worlds.Contains(Global.World) && cf.CardRareDegree == rare && cf.GetByShop == 1 && cf.ID < 10000); break;
			case (int)global::CardGetWay.GetByEvent:all = all.FindAll(cf => cf.UnlockState == 1 && cf.Worlds.Contains(Global.World) && cf.CardRareDegree == rare && cf.GetByEvent == 1 && cf.ID < 10000); break;
		}

		// Unless hero 1004 is selected, cards whose ID divided by 1000 equals the NINJA type value
		// are dropped. Integer division makes that quotient the type.
		if (Global.CurrentSelectSkin.HeroID != 1004) {
			all.RemoveAll (x => ((x.ID / 1000) == (int)CardType.NINJA));
		}


		// 去除已经展示过的卡牌池
		newList = all.FindAll(x=> !AdventureData.ShowCards.Contains(x));

		if (newList.Count > 0) {
			CardsFall cardsFall = newList [Utils_Mathf.Range_Reward (0, newList.Count)];
			retcard = CalUpgrade (rewardConfig.upgradeChance, cardsFall);
		}else if (rare > 1) {
			rare--;
			retcard = GetRewardCard (rare, rewardConfig, CardGetWay);
		} else {
			// At the lowest rarity, ShowCards becomes the same list object as ShowingCards. The
			// pool then excludes only what ShowingCards holds, and from here on both names refer
			// to one list.
			AdventureData.ShowCards = AdventureData.ShowingCards;
			newList = all.FindAll (x => !AdventureData.ShowCards.Contains (x));
			CardsFall cardsFall = newList [Utils_Mathf.Range_Reward (0, newList.Count)];
			retcard = CalUpgrade (rewardConfig.upgradeChance, cardsFall);
		}

		return retcard;
	}


	private static Card CalUpgrade(int upgradeChance,CardsFall cardsFall){
		Card retcard = null;
		// The base card is recorded before any upgrade, so later calls exclude the base entry, not
		// the upgrade.
		AdventureData.ShowCards.Add (cardsFall);
		AdventureData.ShowingCards.Add (cardsFall);
		retcard = CardDictionary.GetParam (cardsFall.ID);
		// The upgrade applies only when the roll is below upgradeChance and the card has an
		// upgrade. With upgradeChance 30, a roll of 29 upgrades and a roll of 30 does not.
		if (upgradeChance > Utils_Mathf.Range_Reward (0, 100)) {
			if (retcard != null && Utils_Card.CheckCardHasUpgrad (retcard)) {
				retcard = CardDictionary.GetParam (retcard.UpgradeCardID);
			}
		}
		return retcard;
	}



	public static Relics GetRelicsNoRepeat(int rare, RewardConfig rewardConfig, int GetWay)
	{
		Relics retRelics =null;
		List<Relics> all =RelicsDictionary.GetParamList();
		switch (GetWay)
		{
			case (int)CardGetWay.GetByEnemy:	all = all.FindAll(rl => rl.Worlds.Contains (Global.World) && rl.Degree == rare && rl.GetByEnemy == 1 && rl.UnlockState == 1); break;
			case (int)CardGetWay.GetByShop:	all = all.FindAll(rl => rl.Worlds.Contains (Global.World) && rl.Degree == rare && rl.GetByShop == 1 && rl.UnlockState == 1); break;
			case (int)CardGetWay.GetByEvent:	all = all.FindAll(rl => rl.Worlds.Contains (Global.World) && rl.Degree == rare && rl.GetByEvent == 1 && rl.UnlockState == 1); break;
			// Any other way, including GetInBattle, uses the enemy filter.
			default:							all = all.FindAll(rl => rl.Worlds.Contains (Global.World) && rl.Degree == rare && rl.GetByEnemy == 1 && rl.UnlockState == 1); break;
		}
		// Relics the player owns and relics already shown are both excluded.
		List<Relics> allShowRelics = Utils_List.ConcatList<Relics>(AdventureData.Relics, AdventureData.ShowRelics);
		// 去除已经展示过的遗物库
		List<Relics> showAllList = all.FindAll(x=> !allShowRelics.Contains(x));
		if(showAllList.Count>0){
			retRelics = showAllList[Utils_Mathf.Range_Reward ( 0, showAllList.Count)];
		}
		else if (rare > 1) {
			rare--;
			retRelics = GetRelicsNoRepeat (rare,rewardConfig,GetWay);
		} else {
			// The last fallback only excludes owned relics and those in ShowingRelics; if nothing
			// is left, no relic is returned.
			allShowRelics = Utils_List.ConcatList<Relics>(AdventureData.Relics, AdventureData.ShowingRelics);
			showAllList = all.FindAll(x=> !allShowRelics.Contains(x));
			if (showAllList.Count > 0) {
				retRelics = showAllList[ Utils_Mathf.Range_Reward ( 0, showAllList.Count) ];
			}
		}
		// Only ShowRelics records the pick; ShowingRelics is not changed here.
		if (retRelics != null) {
			AdventureData.ShowRelics.Add (retRelics);
		}
		return retRelics;
	}
}
