/*
 * Runs the arena-style adventure mode. It starts a new run or rebuilds one from saved key/value
 * data, prepares per-layer reward and difficulty configs, and steps through levels by chaining
 * loading, battle, loot and event views through callbacks. For each level, IE_NextLevel starts a
 * battle, WinBattle saves and opens loot, FinishLevel may show an event, and NextLevelWithSave
 * raises the level, saves and starts the next battle. IsLootState and EventLayerIndex are saved,
 * so a reload resumes at the loot step and keeps the chosen event level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Mode2Control : SingletonComponent<Mode2Control>
{
    /// <summary>
    /// Stage used to prepare configs when a saved run is loaded.
    /// </summary>
    private int StageID = 2101;
    /// <summary>
    /// Level on which the current ten-level block shows its event; 0 means none has been picked
    /// yet.
    /// </summary>
    private int EventLayerIndex;

    /// <summary>
    /// Pads both config lists to the stage's LayerCount so every level index has an entry. Missing
    /// rewards reuse reward config 2000. Each missing layer gets an action point range of 3 to 6
    /// and copies the Difficulty of the list's middle entry at that moment. With 3 layer configs
    /// and LayerCount 5, both added layers copy index 2.
    /// </summary>
    public static void InitAllConfigData(StageConfig stageConfig)
    {
        //找到关卡中能选择的奖励
        AdventureData.rewardConfigs = RewardConfigDictionary.GetParamList().FindAll(x => x.MapID == stageConfig.ID); ;
        for (int i = 0, dif = stageConfig.LayerCount - AdventureData.rewardConfigs.Count; i < dif; i++)
        {
            AdventureData.rewardConfigs.Add(RewardConfigDictionary.GetParam(2000));
        }
        //找到关卡中Layer的难度
        AdventureData.layerConfigs = LayerConfigDictionary.GetParamList().FindAll(x => x.MapID == stageConfig.ID);
        for (int i = 0, dif = stageConfig.LayerCount - AdventureData.layerConfigs.Count; i < dif; i++)
        {
            LayerConfig l = new LayerConfig();
            AdventureData.layerConfigs.Add(l);
            l.ActionPointRange = new int[] { 3, 6 };
            l.Difficulty = AdventureData.layerConfigs[AdventureData.layerConfigs.Count / 2].Difficulty;
        }
        AdventureData.AllCanUseEnemyTeam = EnemyTeamDictionary.GetParamList().FindAll(x => x.Modes.Contains(Global.Mode) && x.Worlds.Contains(Global.World));
        // When no enemy team matches both the current mode and world, the error is logged and
        // every team becomes usable, so battles can still be built.
        if (AdventureData.AllCanUseEnemyTeam.Count == 0) {
            Debug.LogError($"模式{Global.Mode}的世界{Global.World}没有怪物");
            AdventureData.AllCanUseEnemyTeam = new System.Collections.Generic.List<EnemyTeam>(EnemyTeamDictionary.GetParamAll());
        }
    }

    public void CreateNewAdventrue(int SkinID, int[] StageIDs)
    {
        EventLayerIndex = 0;
        Skin s = SkinDictionary.GetNewParam(SkinID);
        SDKHelper.Instance.Event("Mode2Start", "Hero" + SkinID);
        // InitAllData must run before InitWithHeroData, which adds the starting deck into the
        // freshly reset run.
        AdventureData.InitAllData(s);
        AdventureData.InitWithHeroData(s);
        // Shop packages apply only after the whole tutorial is done. Each type 4 item must be
        // unlocked, equipped (an unset equip pref counts as equipped) and pass its WorkDetermine
        // check against the hero. Its effect coroutine is started but not awaited.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 1)
        {
            var items = MainShopItemInfoDictionary.GetParamList().FindAll(x => x.Type == 4);
            for (var i = 0; i < items.Count; i++)
            {
                if (Global.UnlockDatas.GetValue("Shop_" + items[i].ID) == 1 && PlayerPrefs.GetInt("Shop_Equip_" + items[i].ID, 1) == 1 && DetermineInterPreter.InterPreter(items[i].WorkDetermine, AdventureData.heroData, AdventureData.heroData))
                {
                    SingletonComponent<GameManager>.Instance.StartCoroutine(SingletonComponent<EventActionInterpreter>.Instance.IE_InterpreterEventEffect(items[i].AdventureEffect.baseActions));
                }
            }
            AdventureControl.Instance.ApplyShopPackage();
            AdventureControl.Instance.RefreshRelicsEffect();
        }
        // Sets the last shop level far below 1, so ArenaShopCD is already below 1 on level 1: 6 -
        // (1 - (-10)) = -5.
        PlayerPrefs.SetInt("CanUseArenaShop", -10);
        StageConfig stage = StageConfigDictionary.GetParam(StageIDs[0]);
        InitAllConfigData(stage);
        AdventureData.Level = 1;

        // Skin start events run as coroutines after Level is set to 1 and are not awaited before
        // loading starts.
        if (AdventureData.CurrentSkin.StartEvent != null)
        {
            foreach (EventActionTree eat in AdventureData.CurrentSkin.StartEvent)
            {
                SingletonComponent<GameManager>.Instance.StartCoroutine(SingletonComponent<EventActionInterpreter>.Instance.IE_InterpreterEventEffect(eat.baseActions, BattleHelper.GetHeroData()));
            }
        }

        StartLoading();
    }

    public void LoadAdventureData(DataRegister BattleDatas)
    {
        Skin s = SkinDictionary.GetNewParam(BattleDatas.GetValue("SkinID"));
        List<int> stageIDs = new List<int>();
        AdventureData.InitAllData(s);
        AdventureData.heroData = new CharacterInBattleModel(CharacterDictionary.GetNewParam(s.CharacherID), BattleDatas.GetValue("Health"), BattleDatas.GetValue("HealthMax"));
        AdventureData.Coins = new CharacterAttribute(9999, BattleDatas.GetValue("Coin"));
        // Moves the start time back by the saved play seconds, so elapsed-time checks continue the
        // run: 5000 now minus 1200 saved gives a start of 3800.
        AdventureData.startTime = TimeSpan.FromSeconds(Utils_Time.GetCurrentTime().TotalSeconds - BattleDatas.GetValue("Time"));
        AdventureData.Level = BattleDatas.GetValue("Level");
        AdventureData.TotalLevel = BattleDatas.GetValue("TotalLevel");
        AdventureData.CardDeckIndex = BattleDatas.GetValue("LastDeckID");
        EventLayerIndex = BattleDatas.GetValue("EventLayerIndex");
        foreach (var item in BattleDatas.ToArray())
        {
            int value = item.value;
            // Entry names are Prefix_Number. For cards, the number after the underscore is the
            // card's own number and the value is the card ID; the relic lists use the value as the
            // relic ID.
            string[] ss = item.name.Split('_');
            // A failing entry is skipped, so the remaining entries still load.
            try
            {
                switch (ss[0])
                {
                    case "Card":
                        Card cc = CardDictionary.GetNewParam(value);
                        if (cc != null)
                        {
                            var tmpCard = new BattleCardModel(cc, BattleCardState.DECK, true, int.Parse(ss[1]));
                            AdventureData.Cards.Add(tmpCard);
                        }
                        break;
                    case "Relics":
                        Relics r = RelicsDictionary.GetParam(value);
                        if (r != null)
                        {
                            AdventureData.Relics.Add(r);
                        }
                        break;
                    case "HideRelics":
                        Relics hr = RelicsDictionary.GetParam(value);
                        if (hr != null)
                        {
                            AdventureData.HideRelics.Add(hr);
                        }
                        break;
                    case "ShowRelics":
                        Relics showr = RelicsDictionary.GetParam(value);
                        if (showr != null)
                        {
                            AdventureData.ShowRelics.Add(showr);
                        }
                        break;
                    case "EnemyRelics":
                        Relics Er = RelicsDictionary.GetParam(value);
                        if (Er != null)
                        {
                            AdventureData.EnemyRelics.Add(Er);
                        }
                        break;
                    case "Event":
                        EventConfigDictionary.GetParam(int.Parse(ss[1])).Enable = value;
                        break;
                    case "Map":
                        break;
                    case "EnemyTeamPlayState":
                        EnemyTeamDictionary.GetParam(int.Parse(ss[1])).PlayState = value;
                        break;
                    case "StageID":
                        stageIDs.Add(value);
                        break;
                }
            }
            catch
            { }
        }
        AdventureControl.Instance.RefreshRelicsEffect();
        StageConfig stage = StageConfigDictionary.GetParam(StageID);
        InitAllConfigData(stage);
        StartLoading();

    }

    public void EndGame(int winState, UnityEngine.Events.UnityAction unityAction)
    {
        Global.Inbattle = false;
        Global.InAdventure = false;
        ViewBase<EndofarenaView>.Instance.Open();
    }

    public void FirstLoadWithStartReward() {
        // Pending start rewards are granted first, and the first battle waits until the reward
        // view closes. Without them, IsLootState 0 starts the battle at once. IsLootState 1 means
        // the save was made after a win, so the loot view reopens and continues into FinishLevel.
        if (AdventureData.GameStartReward.Count > 0) {
            for (var i = 0; i < AdventureData.GameStartReward.Count; i++) {
                ViewBase<RewardView>.Instance.GetFixedReward(AdventureData.GameStartReward[i].value);
            }
            AdventureData.GameStartReward.Clear();
            ViewBase<RewardView>.Instance.OnClose = NextLevel;
        } else if (Global.AdventureData.GetValue("IsLootState") == 0) {
            NextLevel();
        } else if (Global.AdventureData.GetValue("IsLootState") == 1) {
            ViewBase<LootActionView>.Instance.Open(null, FinishLevel);
        }
    }

    public void NextLevel() {
        this.StartCoroutine(IE_NextLevel());
    }

    public void NextLevelWithSave()
    {
        // The level is raised and the loot flag cleared before the quick save, so a reload starts
        // the next battle instead of repeating loot.
        AdventureData.Level++;
        Global.AdventureData.SetData("IsLootState", 0);
        Singleton<Utils_GameSave>.Instance.QuickSave();
        StartCoroutine(IE_NextLevel());
    }

    public void FinishLevel()
    {
        // A new event level is picked when none exists or when the level has moved into a later
        // block of ten by integer division. With EventLayerIndex 14 and Level 21, 1 < 2, so a new
        // pick is made. Level 23 gives left 20 and a pick from Utils_Mathf.Range(20, 30); Level 5
        // gives 0, which is clamped to 1.
        if (EventLayerIndex / 10 < AdventureData.Level / 10 || EventLayerIndex == 0)
        {
            int left = Mathf.Clamp(AdventureData.Level - AdventureData.Level % 10, 1, 100);
            EventLayerIndex = Utils_Mathf.Range(left, left + 10);
        }
        // On the chosen level the event is shown first; the save and the next level follow when
        // its view closes.
        if (EventLayerIndex == AdventureData.Level)
        {
            LayerConfig l = AdventureData.layerConfigs[AdventureData.Level];
            ViewBase<EventView>.Instance.ShowEvent(AdventureControl.Instance.GetOneEvent(l));
            ViewBase<EventView>.Instance.OnClose = NextLevelWithSave;
        }
        else
        {
            NextLevelWithSave();
        }
    }

    public void StartLoading()
    {
        ViewBase<LoadingView>.Instance.LoadingBattle(Global.World, AdventureData.Cards, FirstLoadWithStartReward);
    }

    public void WinBattle()
    {
        Global.AdventureData.SetData("Arena_WinState_Layer_" + AdventureData.Level, 1);
        // IsLootState is set before the save, so a reload reopens the loot view.
        Global.AdventureData.SetData("IsLootState", 1);
        Utils_Mathf.ResetRange_Reward();
        Singleton<Utils_GameSave>.Instance.QuickSave();
        // Winning level 100 or above ends the run instead of offering loot.
        if (AdventureData.Level >= 100) {
            AdventureControl.Instance.EndGame(1);
        } else {
            ViewBase<LootActionView>.Instance.Open(null, FinishLevel);
        }
    }

    public void LoseBattle()
    {
        Global.AdventureData.SetData("Arena_WinState_Layer_" + AdventureData.Level, 2);
        AdventureControl.Instance.EndGame(0);
    }

    /// <summary>
    /// Appends EventLayerIndex to the save list so LoadAdventureData can restore the chosen event
    /// level.
    /// </summary>
    public System.Collections.Generic.List<stringIntKV> SaveAdventure(System.Collections.Generic.List<stringIntKV> BattleDatas)
    {
        stringIntKV sikv7 = new stringIntKV("EventLayerIndex", EventLayerIndex); ;
        BattleDatas.Add(sikv7);
        return BattleDatas;
    }

    System.Collections.IEnumerator IE_NextLevel()
    {
        // Levels start at 1, so level n uses layer config n - 1.
        LayerConfig layerConfig = AdventureData.layerConfigs[AdventureData.Level - 1];
        if (layerConfig.LayerEffect != null && layerConfig.LayerEffect.baseActions != null)
        {
            bool layerFinish = false;
            // The layer effect must finish before the enemy team is picked; its completion
            // callback sets the flag awaited below.
            StartCoroutine(SingletonComponent<EventActionInterpreter>.Instance.IE_InterpreterEventEffect(layerConfig.LayerEffect.baseActions, BattleHelper.GetHeroData(), null, () => { layerFinish = true; }));
            yield return new WaitUntil(() => layerFinish == true);
        }
        var NextEnemyTeam = AdventureControl.Instance.GetEnemyTeam(layerConfig.Difficulty[0], layerConfig.Difficulty[1]);
        // Every tenth level records its team under BossTeam.
        if (AdventureData.Level % 10 == 0) {
            Global.AdventureData.SetData("BossTeam", NextEnemyTeam.ID);
        }
        BattleControl.Instance.Init(NextEnemyTeam, WinBattle, LoseBattle);
        Global.AdventureData.SetData("Arena_Layer_EnemyTeamID_" + AdventureData.Level, NextEnemyTeam.ID);
    }

    /// <summary>
    /// 横版商店CD
    /// </summary>
    public int ArenaShopCD()
    {
        int interval = 6;
        int preCanUse = PlayerPrefs.GetInt("CanUseArenaShop");
        int cd = 0;
        // Counts down over 6 levels from the stored level: stored 10 with level 12 gives 4, and
        // level 16 gives 0. When the level equals the stored one, the result is 0.
        if (AdventureData.Level != preCanUse)
        {
            cd = interval - (AdventureData.Level - preCanUse);
        }
        return cd;
    }

    public bool CanUseArenaShop()
    {
        return ArenaShopCD() < 1;
    }
}
