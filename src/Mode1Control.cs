/*
 * Holds the static progress of a multi-stage adventure: the stage ID list and the index into it,
 * action points, the map layers and the current checkpoint. CreateNewAdventrue sets up a fresh
 * hero, shop and skin start effects, then calls NextStage. NextStage advances the index, picks or
 * generates the stage map and starts loading. LoadAdventure rebuilds the same state from saved
 * key/value pairs, the StageID, Stage, ActionPoints and Map entries being those that SaveAdventure
 * writes. Both paths end in StartLoading, whose callback CheckStartReward grants pending start
 * rewards before the map opens.
 */
using System.Linq;

using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class Mode1Control : SingletonComponent<Mode1Control>
{
    #region Values
    /// <summary>
    /// Set to -1 for a new adventure, so the first NextStage moves it to 0.
    /// </summary>
    public static int StageIndex;
    public static int StageID;
    public static int[] AllStageID;

    private static int actionPoint = 0;
    /// <summary>
    /// The setter fires WhenChangeActionPoint only when the value differs, and before storing it,
    /// so listeners reading ActionPoint still see the old value.
    /// </summary>
    public static int ActionPoint {
        get {
            return actionPoint;
        }
        set {
            if(value!= actionPoint)
            {
                SingletonComponent<AdventureControl>.Instance.GlobalEventListener(GlobalEventEnum.WhenChangeActionPoint,null,null,null);
            }
            actionPoint = value;
        }
    }

    public static CheckPoint currentPoint;

    public static List<Layer> Layers;
    #endregion

    /// <summary>
    /// Adds up the layer counts of the stages before StageIndex. Example: stages with 10 and 12
    /// layers, StageIndex 2 and level 3 give TotalLevel 25 and Level 3.
    /// </summary>
    public static void SetTotalLevel(int currentLevel)
    {
        AdventureData.TotalLevel = currentLevel;
        AdventureData.Level = currentLevel;
        for (int i = 0; i < StageIndex; i++)
        {
            AdventureData.TotalLevel += StageConfigDictionary.GetParam(AllStageID[i]).LayerCount;
        }
    }

    /// <summary>
    /// Loads the reward, layer and enemy-team configs for one stage, padding the lists so every
    /// layer has an entry.
    /// </summary>
    public static void InitAllConfigData(StageConfig stageConfig)
    {
        #region RewardConfigs
        AdventureData.rewardConfigs = RewardConfigDictionary.GetParamList().FindAll(x => x.MapID == stageConfig.ID);
        #region fix
        // Pads with reward config 0 up to LayerCount. Example: 15 layers and 12 matching rewards
        // append 3 copies; when there are as many or more, nothing is added.
        var fix = stageConfig.LayerCount - AdventureData.rewardConfigs.Count;

        for (int i = 0; i < fix; i++)
        {
            var newReward = RewardConfigDictionary.GetParam(0);
            AdventureData.rewardConfigs.Add(newReward);
        }
        #endregion

        #endregion

        #region LayerConfigs
        AdventureData.layerConfigs = LayerConfigDictionary.GetParamList().FindAll(x => x.MapID == stageConfig.ID);
        #region fix
        // Missing layers get an action point range of 3 to 6 and copy the difficulty of the middle
        // existing entry. Example: with 12 configs, index 6 is copied; with none, Difficulty stays
        // unset.
        var vfix = stageConfig.LayerCount - AdventureData.layerConfigs.Count;

        for (int i = 0; i < vfix; i++)
        {
            var newLayer = new LayerConfig();
            newLayer.ActionPointRange = new int[] { 3, 6 };
            if (AdventureData.layerConfigs.Count > 0)
                newLayer.Difficulty = AdventureData.layerConfigs[AdventureData.layerConfigs.Count / 2].Difficulty;
            AdventureData.layerConfigs.Add(newLayer);
        }
        #endregion
        #endregion


        AdventureData.AllCanUseEnemyTeam = EnemyTeamDictionary.GetParamList().FindAll(x => x.Modes.Contains(Global.Mode) && x.Worlds.Contains(Global.World));
        // When no enemy team matches both the mode and the world, an error is logged and every
        // team becomes usable.
        if (AdventureData.AllCanUseEnemyTeam.Count == 0)
        {
            Debug.LogError($"模式{Global.Mode}的世界{Global.World}没有怪物");

            AdventureData.AllCanUseEnemyTeam = new List<EnemyTeam>(EnemyTeamDictionary.GetParamAll());
        }
    }


    /// <summary>
    /// A fresh copy of the skin is used, so per-run changes do not touch the dictionary entry.
    /// </summary>
    public void CreateNewAdventrue(int SkinID, int[] stageIDs)
    {
        SDKHelper.Instance.Event("AdventureStart", "Hero" + SkinID);

        var newSkin = SkinDictionary.GetNewParam(SkinID);

        AdventureData.InitAllData(newSkin);

        AdventureData.InitWithHeroData(newSkin);
        StageIndex = -1;
        AllStageID = stageIDs;
        // Starts at the maximum; NextStage then adds the stage bonus, clamped to the same maximum.
        ActionPoint = AdventureData.ActionPointMax;

        // Shop packages apply only after the tutorial. Type 4 items must be unlocked, equipped and
        // pass their WorkDetermine check to have their adventure effects run. PlayerPrefs defaults
        // to 1, so unlocked items count as equipped unless turned off.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 1)
        {
            var shopItems = MainShopItemInfoDictionary.GetParamList().FindAll(x => x.Type == 4);

            for (int i = 0; i < shopItems.Count; i++)
            {
                if (Global.UnlockDatas.GetValue("Shop_" + shopItems[i].ID) == 1)
                {
                    if (PlayerPrefs.GetInt("Shop_Equip_" + shopItems[i].ID, 1) == 1)
                    {
                        if(DetermineInterPreter.InterPreter(shopItems[i].WorkDetermine,AdventureData.heroData,AdventureData.heroData,null,null,null))
                        SingletonComponent<GameManager>.Instance.StartCoroutine(SingletonComponent<EventActionInterpreter>.Instance.IE_InterpreterEventEffect(shopItems[i].AdventureEffect.baseActions, null, null, null));
                    }
                }
            }
            SingletonComponent<AdventureControl>.Instance.ApplyShopPackage();

            SingletonComponent<AdventureControl>.Instance.RefreshRelicsEffect();
        }

        if (AdventureData.CurrentSkin.StartEvent != null)
        {
            foreach (var se in AdventureData.CurrentSkin.StartEvent)
            {
                SingletonComponent<GameManager>.Instance.StartCoroutine(SingletonComponent<EventActionInterpreter>.Instance.IE_InterpreterEventEffect(se.baseActions,BattleHelper.GetHeroData(), null, null));
            }
        }

        NextStage();
    }

    /// <summary>
    /// Rebuilds a saved run from the battle register. Health, coins, elapsed time, level and deck
    /// come from named values; cards, relics, events, enemy-team states, the map and the stage IDs
    /// come from prefixed names.
    /// </summary>
    public void LoadAdventure(DataRegister BattleDatas)
    {
        Skin skin = SkinDictionary.GetNewParam(BattleDatas.GetValue("SkinID"));
        #region LoadStageIDs
        List<int> stageIDs = new List<int>();
        #endregion

        AdventureData.InitAllData(skin);


        AdventureData.heroData = new CharacterInBattleModel(CharacterDictionary.GetNewParam(skin.CharacherID), BattleDatas.GetValue("Health"), BattleDatas.GetValue("HealthMax"));
        AdventureData.Coins = new CharacterAttribute(9999,BattleDatas.GetValue("Coin"), null, null);
        // Start time is set to now minus the saved elapsed seconds, so the run timer continues
        // from where it stopped.
        AdventureData.startTime = System.TimeSpan.FromSeconds(Utils_Time.GetCurrentTime().TotalSeconds - BattleDatas.GetValue("Time"));
        AdventureData.Level = BattleDatas.GetValue("Level");
        AdventureData.TotalLevel = BattleDatas.GetValue("TotalLevel");
        AdventureData.CardDeckIndex = BattleDatas.GetValue("LastDeckID");

        foreach (var dataReg in  BattleDatas.ToArray())
        {
            int value = dataReg.value;
            // Each name is split on '_'. Example: "Card_3" loads card <value> with 3 as its last
            // constructor argument, and "StageID_1" appends its value to the stage list in save
            // order.
            var datas = dataReg.name.Split('_');
            try
            {
                // An entry that throws, such as one with a missing suffix or an unknown event ID,
                // is skipped by the empty catch and loading continues.
                switch (datas[0])
                {
                    case "Card":
                        var Card = CardDictionary.GetNewParam(value);
                        if (Card != null)
                        {
                            BattleCardModel newCard = new BattleCardModel(Card, BattleCardState.DECK, true, int.Parse(datas[1]));
                            AdventureData.Cards.Add(newCard);
                        }
                        break;
                    case "Relics":
                        var Relics = RelicsDictionary.GetParam(value);
                        if (Relics != null)
                        {
                            AdventureData.Relics.Add(Relics);
                        }
                        break;
                    case "HideRelics":
                        var Relics3 = RelicsDictionary.GetParam(value);
                        if (Relics3 != null)
                        {
                            AdventureData.HideRelics.Add(Relics3);
                        }
                        break;
                    case "ShowRelics":
                        var Relics2 = RelicsDictionary.GetParam(value);
                        if (Relics2 != null)
                        {
                            AdventureData.ShowRelics.Add(Relics2);
                        }
                        break;
                    case "EnemyRelics":
                        var Relics4 = RelicsDictionary.GetParam(value);
                        if (Relics4 != null)
                        {
                            AdventureData.EnemyRelics.Add(Relics4);
                        }
                        break;
                    case "Event":
                        EventConfigDictionary.GetParam(int.Parse(datas[1])).Enable = value;
                        break;
                    case "Map":
                        Layers = MapGenerator.DeSerializableMap(datas[1]);
                        // Decodes SaveAdventure's layer * 10 + index. Example: 23 gives layer 2,
                        // point 3, so the encoding holds only while point indexes stay from 0 to
                        // 9.
                        var layerid = value / 10;
                        var pointid = value % 10;
                        currentPoint = Layers[layerid].m_CheckPoints[pointid];
                        break;
                    case "EnemyTeamPlayState":
                        EnemyTeamDictionary.GetParam(int.Parse(datas[1])).PlayState = value;
                        break;
                    case "StageID":
                        stageIDs.Add(value);
                        break;
                }
            }
            catch { }
        }

        SingletonComponent<AdventureControl>.Instance.RefreshRelicsEffect();

        // Action points are restored after the relic effects are refreshed; a changed value fires
        // the action point event.
        ActionPoint= BattleDatas.GetValue("ActionPoints");

        AllStageID = stageIDs.ToArray();

        StageIndex = Mathf.Clamp(BattleDatas.GetValue("Stage"), 0, AllStageID.Length);

        StageID = AllStageID[StageIndex];

        // The saved map is reused and NextStage is not called; only the current stage's configs
        // are reloaded.
        var stageConfig = StageConfigDictionary.GetParam(StageID);

        InitAllConfigData(stageConfig);

        StartLoading();
    }

    public void EndGame(int winState, UnityAction unityAction)
    {
        ViewBase<EndoftripView>.Instance.Open(winState, unityAction);
    }

    /// <summary>
    /// Moves to the next stage ID and sets up its map. StageIndex must be below the last index on
    /// entry, since the new index reads AllStageID directly.
    /// </summary>
    public void NextStage()
    {
        AdventureData.heroData.ChangeHealth(AdventureData.heroData.health.GetMaxValue());

        StageIndex++;

        StageID = AllStageID[StageIndex];

        SDKHelper.StartLevel(StageID.ToString());

        StageConfig stageConfig = StageConfigDictionary.GetParam(StageID);

        
        // Example: 4 action points, a stage bonus of 3 and a maximum of 6 give 6; the result never
        // drops below 0.
        ActionPoint=Mathf.Clamp(ActionPoint+stageConfig.ActionPoint, 0, AdventureData.ActionPointMax);

        InitAllConfigData(stageConfig);

        LayerConfig lastLayer = AdventureData.layerConfigs[stageConfig.LayerCount - 1];

        // The boss team is chosen from the last layer's two difficulty values and stored for the
        // run as BossTeam.
        Global.AdventureData.SetData("BossTeam", SingletonComponent<AdventureControl>.Instance.GetEnemyTeam(lastLayer.Difficulty[0], lastLayer.Difficulty[1]).ID);

        // Stages with fixed maps use one picked at random; the others generate a map.
        if (stageConfig.FixedMapIDs != null && stageConfig.FixedMapIDs.Length > 0)
        {
            var fixedMapID= stageConfig.FixedMapIDs[Utils_Mathf.Range(0, stageConfig.FixedMapIDs.Length)];
            Layers = FixedMapDictionary.GetParam(fixedMapID).LayerGroup;
        }
        else
        {
            bool hasMaelStrom = false;
            // A maelstrom can appear at most once per adventure. After it is rolled, HasMaelStrom
            // stays 1 and later stages skip the roll.
            if (Global.AdventureData.GetValue("HasMaelStrom") == 0)
            {
                hasMaelStrom = Utils_Mathf.Range(0, 100) <= stageConfig.MaelStromLimit;
            }

            if (hasMaelStrom)
            {
                Global.AdventureData.SetData("HasMaelStrom", 1);
            }

            Layers = MapGenerator.CreateMap(stageConfig, hasMaelStrom);
        }

        // Every new stage starts at the first checkpoint of layer 0.
        currentPoint = Layers[0].m_CheckPoints[0];

        // The map view is closed if it exists, so it is reopened after loading with the new
        // layers.
        if (ViewBase<MapView>.isInit)
        {
            ViewBase<MapView>.Instance.Close();
        }

        StartLoading();
    }

    /// <summary>
    /// Shows the battle loading screen for the current world and deck, then calls CheckStartReward
    /// when it is done.
    /// </summary>
    public void StartLoading()
    {
        ViewBase<LoadingView>.Instance.LoadingBattle(Global.World, AdventureData.Cards, CheckStartReward);
    }

    /// <summary>
    /// Appends the run's stage list, stage index, action points and map to the caller's list and
    /// returns that same list. The map is serialized into the key name, and its value uses the
    /// layer * 10 + index encoding that LoadAdventure decodes.
    /// </summary>
    public List<stringIntKV> SaveAdventure(List<stringIntKV> BattleDatas)
    {
        for (int i = 0; i < AllStageID.Length; i++)
        {
            BattleDatas.Add(new stringIntKV("StageID_" + i, AllStageID[i]));
        }

        BattleDatas.Add(new stringIntKV("Stage", StageIndex));

        BattleDatas.Add(new stringIntKV("ActionPoints", ActionPoint));

        BattleDatas.Add(new stringIntKV("Map_" + MapGenerator.SerializableMap(Layers), currentPoint.pointlayer * 10 + currentPoint.pointIndex));

        return BattleDatas;
    }

    public void OpenMap()
    {
        ViewBase<MapView>.Instance.Open();
    }

    public void CheckStartReward()
    {
        // Each pending start reward is queued in the reward view and the list is cleared so none
        // is granted twice. The map opens when that view closes; with no rewards it opens
        // directly.
        if (AdventureData.GameStartReward.Count > 0)
        {
            for (int i = 0; i < AdventureData.GameStartReward.Count; i++)
            {
                ViewBase<RewardView>.Instance.GetFixedReward(AdventureData.GameStartReward[i].value);
            }
            AdventureData.GameStartReward.Clear();
            ViewBase<RewardView>.Instance.OnClose = OpenMap;
        }else
        {
            OpenMap();
        }      
    }
}
