/*
 * Holds the state of one adventure run as static fields: the hero, coins, level, deck, relic
 * lists, stage configs and the modifiers that events add to base limits. InitAllData clears the
 * run's lists and counters, then InitWithHeroData builds the hero, coins and starting deck from a
 * skin. The read-only properties add a base number to its modifier each time they are read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class AdventureData
{
    public static TimeSpan startTime;
    public static List<EnemyTeam> AllCanUseEnemyTeam;
    public static Skin CurrentSkin;
    public static CharacterInBattleModel heroData;
    public static CharacterAttribute Coins;
    /// <summary>
    /// 当前阶层
    /// </summary>
    public static int Level;
    public static int TotalLevel;
    /// <summary>
    /// Saved as LastDeckID and restored from that key when a run is loaded.
    /// </summary>
    public static int CardDeckIndex = 0;
    public static List<BattleCardModel> Cards;
    public static List<Relics> Relics;
    public static List<Relics> HideRelics;
    public static List<LayerConfig> layerConfigs;
    public static List<RewardConfig> rewardConfigs;
    public static List<Relics> ShowRelics;
    public static List<CardsFall> ShowCards;
    public static List<Relics> ShowingRelics;
    public static List<CardsFall> ShowingCards;
    public static int handCardNum = 5;
    public static int RelicsNum = 5;
    public static int rewardCardNum = 2;
    public static int rewardcanSelectCard = 3;
    public const int AmmoSlotsMax = 9;
    public static List<OnceReward> GameStartReward;

    public static List<Relics> EnemyRelics;

    #region InBattleAddCame 战斗中产生的变值

       public static int Event_ShopDiscountsImprove;//商店购物-有优惠可能增加
       public static int Event_CureImproveInTavern;//酒馆的治疗量-可能提高
       public static int Event_HandCardMaxImprove;//手牌的数量上限-可能提高
       public static int Event_AmmoMaxImprove;//弹药的数量上限-可能提高
       public static int Event_RelicsMaxImprove;//圣物的数量上限
       public static int Event_CoinImprove;//金币-获得金币可能提高
       public static int Event_RewardCardImprove;//战斗后可获得卷轴的次数-可能提高
      public static int Event_RewardcanSelectCardImprove;//战斗后可获得卷轴的种类-可能提高
       public static int Event_ActionPointMaxImprove;//休整的行动力上限 目前100，未来可调整
       public static int Event_GoldImprove;//哈夫币-获得可能提高
       public static int Event_ReputeImprove;//声望可能增加
       public static int Event_ExpImprove;

       public static int Event_GoldExtra;
       public static int Event_ReputeExtra;
       public static int Event_ExpExtra;


    #endregion

    #region 初始化

    public static void ResetAllData()
    {
        // Replaces only the coin attribute, with 0 as its second argument; all other run state is
        // left as it is.
        Coins = new CharacterAttribute(9999, 0);
    }

    /// <summary>
    /// Starts a fresh run: records the start time, zeroes both level counters and gives every run
    /// list a new empty instance. The Event_ modifiers, layerConfigs and rewardConfigs keep
    /// whatever values they had.
    /// </summary>
    public static void InitAllData(Skin skin)
    {
        startTime = Utils_Time.GetCurrentTime();
        Level = 0;
        TotalLevel = 0;
        CurrentSkin = skin;
        Relics = new List<Relics>();
        HideRelics = new List<Relics>();
        ShowRelics = new List<Relics>();
        EnemyRelics = new List<Relics>();
        ShowCards = new List<CardsFall>();
        CardDeckIndex = 0;
        Cards = new List<BattleCardModel>();
        ShowingRelics = new List<Relics>();
        ShowingCards = new List<CardsFall>();
        GameStartReward = new List<OnceReward>();
    }

    public static void InitWithHeroData(Skin skin)
    {
        // Current and maximum health both start at the skin's maxHealth.
        heroData = new CharacterInBattleModel(CharacterDictionary.GetNewParam(skin.CharacherID),skin.maxHealth,skin.maxHealth);
        Coins = new CharacterAttribute(9999, skin.StartCoins);
        // Each starting card ID of the skin becomes a deck card, numbered by AdventureControl and
        // added through it. CreateNewAdventrue calls this after InitAllData, so the run's lists
        // already exist.
        for (int i = 0; i < skin.Cards.Length; i++)
        {
            var tmpCard = new BattleCardModel(CardDictionary.GetNewParam(skin.Cards[i]), BattleCardState.DECK, true, AdventureControl.Instance.GetOneBattleCardNum());
            AdventureControl.Instance.AddCard(tmpCard);
        }
    }

    public static int HandCardNum
    {
        get
        {
            return handCardNum + Event_HandCardMaxImprove;
        }
    }

    public static int AmmoMax
    {
        get
        {
            // Reads CurrentSkin, so InitAllData or a load must have set the skin first.
            return CurrentSkin.StartAmmo + Event_AmmoMaxImprove;
        }
    }

    public static int RelicsMax
    {
        get
        {
            // The sum is held between 0 and 7: RelicsNum 5 with a modifier of 4 gives 7, not 9.
            return Mathf.Clamp(RelicsNum + Event_RelicsMaxImprove, 0, 7);
        }
    }

    public static int ActionPointMax
    {
        get
        {
            // Base of 100 plus the event modifier; a modifier of 20 gives 120.
            return 100 + Event_ActionPointMaxImprove;
        }
    }

    #endregion


}
