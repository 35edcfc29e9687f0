/*
 * Turns game events into named counters in Global.SingleDatas and then checks every achievement
 * against those counters. Each event method adds to one or more counters and then calls
 * RefreshAllAchievement(true). That call recomputes each achievement's CurrentValue, sets Enable
 * to 1 once the value reaches DetermineValue, shows a popup and sends an analytics event for newly
 * reached achievements, and recounts UnlockCount. LoadAllAchievement must run before any refresh,
 * because the refresh reads the Achievements list. FinishStage adds its counter without
 * refreshing, and MakeAttack refreshes only when its threshold is met.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Achievements and UnlockCount are shared state that RefreshAllAchievement rewrites; the Enable
/// flags are kept on the Achievement objects in the list.
/// </summary>
public class AchievementControl : SingletonComponent<AchievementControl>
{
    /// <summary>
    /// 全部成就
    /// </summary>
    public List<Achievement> Achievements;

    /// <summary>
    /// 解锁成就的数量
    /// </summary>
    public int UnlockCount;
    /// <summary>
    /// 解锁成就
    /// </summary>
    /// <param name="itemType">Type-1:Card Type-2：Event Type-3：Skin Type-4：Relics</param>
    /// <param name="itemID">ID</param>
    public void UnlockItem(int itemType, int itemID)
    {
        // Only card 4001 of type 1 writes a counter here; any other item just triggers a refresh,
        // and "unlock" achievements read Global.UnlockDatas instead (see RefreshAllAchievement).
        if (itemType == 1 && itemID == 4001)
        {
            Global.SingleDatas.AddData("FoundCard4001", 1);
        }

        RefreshAllAchievement(true);
    }

    /// <summary>
    /// 完成某个成就
    /// </summary>
    /// <param name="key"></param>
    public void UnlockAchievement(string key)
    {
        // Each call adds 1 to the counter named by key, so repeated calls keep raising it; an
        // achievement with DetermineValue 1 is met on the first call.
        Global.SingleDatas.AddData(key, 1);

        RefreshAllAchievement(true);
    }

    /// <summary>
    /// 击杀某个敌人
    /// </summary>
    /// <param name="enemyID"></param>
    public void KillEnemy(int enemyID)
    {
        // The kill total grows in every mode, but the per-enemy counter grows only in Adventure
        // mode; for example, enemy 7 gives "KillEnemy_7".
        Global.SingleDatas.AddData("KillEnemyCount", 1);
        if (Global.Mode == (int)Mode.Adventure)
        {
            Global.SingleDatas.AddData("KillEnemy_" + enemyID, 1);
        }

        RefreshAllAchievement(true);
    }

    /// <summary>
    /// 单次造成超过某数量
    /// </summary>
    public void MakeAttack(int damage)
    {
        // The threshold is inclusive: a 100 damage hit counts and a 99 damage hit does nothing,
        // not even a refresh.
        if (damage >= 100)
        {
            Global.SingleDatas.AddData("SingleAttackDamageGreaterThan100", 1);
            RefreshAllAchievement(true);
        }
    }

    /// <summary>
    /// 总伤害
    /// </summary>
    public void MakeDamage(int damage)
    {
        // Adds the damage amount itself, so hits of 40 and 70 leave the counter 110 higher.
        Global.SingleDatas.AddData("TotalDamageCount", damage);

        RefreshAllAchievement(true);
    }

    /// <summary>
    /// 完成某个事件
    /// </summary>
    /// <param name="eventID"></param>
    public void FinishEvent(int eventID)
    {
        // The ID is appended with no separator: event 12 gives "FinishEvent12".
        Global.SingleDatas.AddData("FinishEvent" + eventID, 1);

        RefreshAllAchievement(true);
    }

    /// <summary>
    /// 开始某个关卡
    /// </summary>
    /// <param name="stageID"></param>
    public void StartStage(int stageID)
    {

        // Stage 3 gives the key "StartStage3".
        Global.SingleDatas.AddData("StartStage" + stageID, 1);

        RefreshAllAchievement(true);
    }

    public void FinishStage(int stageID)
    {

        // No refresh follows, so achievements keyed on "FinishStage..." change only at the next
        // refresh from another call.
        Global.SingleDatas.AddData("FinishStage" + stageID, 1);
    }

    /// <summary>
    /// 完成游戏
    /// </summary>
    public void FinishGame(int worldID)
    {
        //相关条件：
        if (AdventureData.CurrentSkin.HeroID == 1000)
        {
            // A run with hero 1000 records nothing and skips the refresh.
            return;
        }

        //相关成就
        Global.SingleDatas.AddData("FinishGame" + worldID, 1);
        // One counter per world and one per hero, for example "FinishGame_Hero1002".
        Global.SingleDatas.AddData("FinishGame_Hero" + AdventureData.CurrentSkin.HeroID, 1);

        if (AdventureData.Cards.Count >= 30)
        {
            Global.SingleDatas.AddData("FinishGame_CardOver30", 1);
        }

        // Copies a flag kept in the run data (Global.AdventureData) into the lasting SingleDatas
        // counters.
        if (Global.AdventureData.GetValue("GetRelics11006") == 1)
        {
            Global.SingleDatas.AddData("GetRelics11006", 1);
        }

        // The coin threshold is 1000, inclusive.
        if (AdventureData.Coins.GetValue() >= 1000)
        {
            Global.SingleDatas.AddData("FinishGame_CoinsOver30", 1);
        }

        if (Global.AdventureData.GetValue("UpgradeCardCount") == 0)
        {
            Global.SingleDatas.AddData("FinishGame_UpgradeCardNeverInMarket", 1);
        }

        // Counts only in Adventure mode and only when the action points are at exactly 0.
        if (Mode1Control.ActionPoint == 0 && Global.Mode == (int)Mode.Adventure)
        {
            Global.SingleDatas.AddData("FinishGame_NeverWasteActionPoint", 1);
        }

        // An empty deck meets both this check and the Melee check below.
        if (AdventureData.Cards.FindAll(x => x.Card.CardType == CardTypeEnum.Range).Count == 0)
        {
            Global.SingleDatas.AddData("FinishGame_NoRangeCard", 1);
        }

        if (AdventureData.Cards.FindAll(x => x.Card.CardType == CardTypeEnum.Melee).Count == 0)
        {
            Global.SingleDatas.AddData("FinishGame_NoMeleeCard", 1);
        }

        // A startTime of 0 h 29 min qualifies; 0 h 30 min or 1 h 5 min does not.
        if (AdventureData.startTime.Hours == 0 && AdventureData.startTime.Minutes < 30)
        {
            Global.SingleDatas.AddData("FinishGame_In30Minutes", 1);
        }

        if (AdventureData.CurrentSkin.HeroID == 1001)
        {
            // More than 4 means at least 5 Melee cards.
            if (AdventureData.Cards.FindAll(x => x.Card.CardType == CardTypeEnum.Melee).Count > 4)
            {
                Global.SingleDatas.AddData("FinishGame_Use1001With5MeleeCard", 1);
            }
        }

        if (AdventureData.CurrentSkin.HeroID == 1002 && Global.AdventureData.GetValue("CureCount") == 0)
        {
            Global.SingleDatas.AddData("FinishGame_UseSwordMastAndNoCureInTavern", 1);
        }

        if (AdventureData.CurrentSkin.HeroID == 1003 && Global.AdventureData.GetValue("TotalRelics") == 0)
        {
            Global.SingleDatas.AddData("FinishGame_Use1003AndNeverGetRelics", 1);
        }

        if (AdventureData.CurrentSkin.HeroID == 1004)
        {
            if (AdventureData.Cards.FindAll(x => x.Card.CardType == CardTypeEnum.Curse).Count == 0)
            {
                Global.SingleDatas.AddData("FinishGame_Use1004AndNoCurseCard", 1);
            }
        }

        if (AdventureData.CurrentSkin.HeroID == 1005)
        {
            // The nested checks pass only when none of the six listed card IDs is in the deck.
            if (AdventureData.Cards.FindAll(x => x.Card.ID == 1001).Count == 0)
            {
                if (AdventureData.Cards.FindAll(x => x.Card.ID == 2001).Count == 0)
                {
                    if (AdventureData.Cards.FindAll(x => x.Card.ID == 3002).Count == 0)
                    {
                        if (AdventureData.Cards.FindAll(x => x.Card.ID == 11001).Count == 0)
                        {
                            if (AdventureData.Cards.FindAll(x => x.Card.ID == 12001).Count == 0)
                            {
                                if (AdventureData.Cards.FindAll(x => x.Card.ID == 13002).Count == 0)
                                {
                                    Global.SingleDatas.AddData("FinishGame_Use1005NoNormalCard", 1);
                                }
                            }
                        }
                    }
                }
            }
        }

        if (AdventureData.CurrentSkin.HeroID == 1006 && AdventureData.Coins.GetValue() < 100)
        {
            Global.SingleDatas.AddData("FinishGame_Use1006AndCoinLess100", 1);
        }

        if (AdventureData.CurrentSkin.HeroID == 1007 && Global.AdventureData.GetValue("OverloadCount") == 0)
        {
            Global.SingleDatas.AddData("FinishGame_Use1007AndNeverOverload", 1);
        }

        if (AdventureData.CurrentSkin.HeroID == 1008)
        {
            // Each count includes both listed IDs of its kind.
            int BooksCount = AdventureData.Cards.FindAll(x => x.Card.ID == 3085 || x.Card.ID == 13085).Count;
            int ScrollsCount = AdventureData.Cards.FindAll(x => x.Card.ID == 3086 || x.Card.ID == 13086).Count;
            int PotionsCount = AdventureData.Cards.FindAll(x => x.Card.ID == 3087 || x.Card.ID == 13087).Count;

            // Exactly one of the three counts must be nonzero: 2 books and no scrolls or potions
            // passes, 1 book and 1 potion fails, and none at all fails.
            if ((BooksCount > 0 && ScrollsCount == 0 && PotionsCount == 0) || (BooksCount == 0 && ScrollsCount > 0 && PotionsCount == 0) || (BooksCount == 0 && ScrollsCount == 0 && PotionsCount > 0))
            {
                Global.SingleDatas.AddData("FinishGame_Use1008WithOnlyOneStyle", 1);
            }
        }

        RefreshAllAchievement(true);
    }

    /// <summary>
    /// 加载所有成就
    /// </summary>
    public void LoadAllAchievement()
    {
        // Replaces the list with fresh entries; refreshing with false enables the achievements
        // that are already met without showing popups.
        Achievements = AchievementDictionary.GetParamList();
        RefreshAllAchievement(false);
    }

    /// <summary>
    /// 刷新所有成就的当前值
    /// </summary>
    public void RefreshAllAchievement(bool TipNewAch)
    {
        // UnlockCount is recounted from zero on every refresh.
        UnlockCount = 0;
        for (int i = 0; i < Achievements.Count; i++)
        {
            Achievement achievement = Achievements[i];
            // The match ignores case and can be anywhere in the name, but the first six characters
            // are always dropped: "UnlockCard4001" reads "Card4001" from UnlockDatas.
            if (achievement.DetermineName.ToLower().Contains("unlock"))
            {
                string unlockItemName = achievement.DetermineName.Remove(0, 6);
                achievement.CurrentValue = Global.UnlockDatas.GetValue(unlockItemName);
            }
            else
            {
                achievement.CurrentValue = Global.SingleDatas.GetValue(achievement.DetermineName);
            }

            // Inclusive: a value equal to DetermineValue meets the achievement.
            if (achievement.CurrentValue >= achievement.DetermineValue)
            {
                // Enable only ever goes from 0 to 1 here, so the popup and analytics event fire
                // once per achievement, and a met achievement stays counted even if its counter
                // later drops.
                if (achievement.Enable == 0)
                {
                    achievement.Enable = 1;
                    if (TipNewAch)
                    {
                        ViewBase<AchievementUnlockView>.Instance.AddUnlockInfo(achievement.Image);
                        Singleton<AnalysisManager>.Instance.Event("Achievement", achievement.ID.ToString());
                    }
                }
            }

            if (achievement.Enable == 1)
            {
                UnlockCount++;
            }
        }

        // Checking isInit first avoids reading Instance, which would build the view if it were not
        // open.
        if (ViewBase<PlayerStateView>.isInit)
        {
            ViewBase<PlayerStateView>.Instance.Refresh();
        }

        // The key includes the total, so this fires once for each distinct achievement count and
        // is stored in both SingleDatas and PlayerPrefs.
        if (UnlockCount == Achievements.Count && Global.GetValueFromSingleDatasAndPlayerPrefs("AllAchievement_" + Achievements.Count) == 0)
        {
            Global.SetDataToSingleDatasAndPlayerPrefs("AllAchievement_" + Achievements.Count, 1);
            Singleton<AnalysisManager>.Instance.Event("AllAchievement", Achievements.Count.ToString());
        }


    }
}
