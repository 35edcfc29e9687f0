/*
 * Tracks trophies. Battle events set flag keys in SingleDatas, and RefreshAllTrophies compares
 * each trophy's stored counter with its threshold, enables the ones reached and counts them.
 * LoadAllTrophies must run first, because refreshing walks the Trophies list it fills.
 */
using System;
using System.Collections.Generic;

public class TrophyControl : SingletonComponent<TrophyControl>
{
    public List<Trophy> Trophies;
    public int UnlockCount;

    public void KillEnemy(int enemyID) {
        // FightData counters hold per-battle values; if Trophy_DogDeadIn40 is still 0 at level 40,
        // the flag is set before the refresh announces it.
        if (AdventureData.Level == 40 && Global.FightData.GetValue("Trophy_DogDeadIn40") == 0) {
            Global.SingleDatas.SetData("Trophy_Win40AndNoDogDead", 1);
        }
        RefreshAllTrophies(true);
    }

    public void WinBattle()
    {
        // Elapsed play time since the run's start, which a loaded run restores from saved seconds.
        TimeSpan t = Utils_Time.GetCurrentTime() - AdventureData.startTime;
        if (Global.Mode == (int)Mode.Arena)
        {
            if (AdventureData.Level % 10 == 0)
            {
                Global.SingleDatas.SetData("Arena_Win_" + AdventureData.Level, 1);
                Global.SingleDatas.SetData("Arena_Win_" + AdventureData.Level + "_" + AdventureData.CurrentSkin.HeroID, 1);
            }
            if (AdventureData.Level == 10 && Global.FightData.GetValue("Trophy_HaveChainInHandIn10") == 1) {
                Global.SingleDatas.SetData("Trophy_Win10WithChainInHand", 1);
            }
            if (AdventureData.Level == 20 && SingletonComponent<BattleControl>.Instance.TurnCount == 0) {
                Global.SingleDatas.SetData("Trophy_Win20InOneTurn", 1);
            }
            if (AdventureData.Level == 30 && Global.FightData.GetValue("Trophy_BossChangeIn30") == 0) {
                Global.SingleDatas.SetData("Trophy_Win30AndBossDontChange", 1);
            }
            if (AdventureData.Level == 50 && Global.FightData.GetValue("Trophy_BossDeadIn50") == 2)
            {
                Global.SingleDatas.SetData("Trophy_Win50WithOneTurnKillTwo", 1);
            }
            // TimeSpan.Hours is the hour component (0 to 23), not total hours, so 25 hours of play
            // also reads as 1.
            if (t.Hours < 1 && AdventureData.Level == 50)
            {
                Global.SingleDatas.SetData("Trophy_Win50InOneHour", 1);
            }
            if (t.Hours < 2 && AdventureData.Level == 100)
            {
                Global.SingleDatas.SetData("Trophy_Win100InTwoHours", 1);
            }
        }

        // The refresh and any unlock popups come two seconds after the win.
        StartCoroutine(Utils_Coroutine.WaitTime(2f, () => { RefreshAllTrophies(true); }));
    }

    /// <summary>
    /// 读取最新的成就
    /// </summary>
    public void LoadAllTrophies()
    {
        Trophies = TrophyDictionary.GetParamList();
        RefreshAllTrophies(false);
    }

    public void RefreshAllTrophies(bool TipNewAch)
    {
        UnlockCount = 0;
        for (int i = 0; i < Trophies.Count; i++)
        {
            Trophy t = Trophies[i];
            // Names containing unlock, in any case, have their first six characters removed and
            // are read from UnlockDatas; all other names are read from SingleDatas as written.
            if (t.DetermineName.ToLower().Contains("unlock"))
            {
                string unlockCondition = t.DetermineName.Remove(0, 6);
                t.CurrentValue = Global.UnlockDatas.GetValue(unlockCondition);
            }
            else
            {
                t.CurrentValue = Global.SingleDatas.GetValue(t.DetermineName);
            }

            // A trophy is enabled once and never cleared here. The popup and analytics event fire
            // only on the first refresh that reaches the threshold, and only when TipNewAch is
            // true; LoadAllTrophies passes false, so trophies reached at load are enabled
            // silently.
            if (t.CurrentValue >= t.DetermineValue && t.Enable == 0) {
                t.Enable = 1;
                if (TipNewAch) {
                    //显示新获得成就提示
                    ViewBase<AchievementUnlockView>.Instance.AddUnlockInfo(t.Image);
                    Singleton<AnalysisManager>.Instance.Event("Trophy", t.ID.ToString());
                }
            }
            if (t.Enable == 1) {
                UnlockCount++;
            }
            
        }

        if (ViewBase<PlayerStateView>.isInit)
        {
            ViewBase<PlayerStateView>.Instance.Refresh();
        }

        // The completion flag's key includes the trophy count, so completing a larger set of
        // trophies reports again.
        if (UnlockCount == Trophies.Count && Global.GetValueFromSingleDatasAndPlayerPrefs("AllTrophies_" + Trophies.Count) == 0)
        {
            Global.SetDataToSingleDatasAndPlayerPrefs("AllTrophies_" + Trophies.Count, 1);
            Singleton<AnalysisManager>.Instance.Event("AllTrophies", Trophies.Count.ToString());
        }
    }
}
