/*
 * Acts as the adventure-wide controller. It forwards create, load and end-game calls to
 * Mode1Control or Mode2Control based on Global.Mode, and writes the shared part of a save as
 * key/value pairs before the mode-specific part. It picks enemy teams, events, maelstroms and
 * fusion results at random from config dictionaries, stepping back to looser filters when nothing
 * matches. It changes the hero's deck, relics, hidden relics and coins in AdventureData, then runs
 * each item's get/remove scripts through EventActionInterpreter. After any relic change,
 * RefreshRelicsEffect recomputes the relic-driven modifiers from scratch. Replacing a relic when
 * the slots are full goes through RelicsBrowseView, with the pending relic and callback held in
 * two fields until the player confirms.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 全局数据与冒险数据直接控制类
/// 数据获取直接在Global中(如技能,角色,事件...)
/// </summary>
public class AdventureControl : SingletonComponent<AdventureControl>
{
    #region 冒险直接控制方法
    /// <summary>
    /// 生成新冒险
    /// </summary>
    /// <param name="SkinID">形象ID</param>
    /// <param name="stageIDs">关卡ID</param>
    public void CreateNewAdventrue(int SkinID, int[] stageIDs)
    {
        // Only Mode.Adventure goes to Mode1Control; every other mode value, not just Arena, is
        // sent to Mode2Control.
        switch (Global.Mode)
        {
            case (int)Mode.Adventure:
                SingletonComponent<Mode1Control>.Instance.CreateNewAdventrue(SkinID, stageIDs);
                break;
            default:
                SingletonComponent<Mode2Control>.Instance.CreateNewAdventrue(SkinID, stageIDs);
                break;
        }
    }

    /// <summary>
    /// 加载冒险数据，根据不同的存档加载不同的数据
    /// </summary>
    /// <param name="BattleDatas"></param>
    public void LoadAdventure(DataRegister BattleDatas)
    {
        // Chooses the loader the same way as CreateNewAdventrue, so a save made in one mode is
        // read by that mode's controller. The Mode2 path calls LoadAdventureData rather than
        // LoadAdventure.
        switch (Global.Mode)
        {
            case (int)Mode.Adventure:
                SingletonComponent<Mode1Control>.Instance.LoadAdventure(BattleDatas);
                break;
            default:
                SingletonComponent<Mode2Control>.Instance.LoadAdventureData(BattleDatas);
                break;
        }
    }

    /// <summary>
    /// winState and unityAction are handed on unchanged to the mode controller, which decides what
    /// they mean.
    /// </summary>
    public void EndGame(int winState, UnityEngine.Events.UnityAction unityAction = null)
    {
        switch (Global.Mode)
        {
            case (int)Mode.Adventure:
                SingletonComponent<Mode1Control>.Instance.EndGame(winState, unityAction);
                break;
            case (int)Mode.Arena:
                SingletonComponent<Mode2Control>.Instance.EndGame(winState, unityAction);
                break;
            // Any mode besides Adventure and Arena has no controller. The flags are cleared here,
            // the mode selection view opens, and a quick save stores the cleared state.
            default:
                Global.Inbattle = false;
                Global.InAdventure = false;
                ViewBase<ModeView>.Instance.Open(null);
                Utils_GameSave.Instance.QuickSave();
                break;
        }
    }

    /// <summary>
    /// 保存进度
    /// </summary>
    /// <param name="BattleDatas"></param>
    /// <returns></returns>
    public List<stringIntKV> SaveAdventure(List<stringIntKV> BattleDatas)
    {
        // The incoming list is replaced by a fresh one, so the argument's contents are ignored and
        // callers must use the returned list.
        BattleDatas = new List<stringIntKV>();

        BattleDatas.Add(new stringIntKV("InAdventure", 1));
        BattleDatas.Add(new stringIntKV("Mode", Global.Mode));
        BattleDatas.Add(new stringIntKV("World", Global.World));
        // Skin, health, coins and the deck counter are written first so a loader can rebuild the
        // hero before reading the card entries.
        BattleDatas.Add(new stringIntKV("SkinID", AdventureData.CurrentSkin.ID));//形象ID
        BattleDatas.Add(new stringIntKV("HealthMax", AdventureData.heroData.health.GetMaxValue()));
        BattleDatas.Add(new stringIntKV("Health", AdventureData.heroData.health.GetValue()));
        BattleDatas.Add(new stringIntKV("Coin", AdventureData.Coins.GetValue()));
        // CardDeckIndex is the last instance number handed out by GetOneBattleCardNum. Saving it
        // lets a loaded run keep issuing numbers that do not clash with cards already in the deck.
        BattleDatas.Add(new stringIntKV("LastDeckID", AdventureData.CardDeckIndex));//当前卡牌总数

        // Elapsed play time in whole seconds, with the fraction dropped by the int cast. For
        // example, 125.8 seconds since startTime is stored as 125.
        BattleDatas.Add(new stringIntKV("Time", (int)(Utils_Time.GetCurrentTime() - AdventureData.startTime).TotalSeconds));

        for (int i = 0; i < AdventureData.Cards.Count; i++)
        {
            // Cards are keyed by their instance DeckID, not by list position, so two copies of the
            // same card ID still get separate keys such as Card_3 and Card_7.
            BattleDatas.Add(new stringIntKV("Card_" + AdventureData.Cards[i].DeckID, AdventureData.Cards[i].Card.ID));
        }
        for (int i = 0; i < AdventureData.Relics.Count; i++)
        {
            // Relics, hidden relics and enemy relics are keyed by list index, so list order is
            // kept in the save.
            BattleDatas.Add(new stringIntKV("Relics_" + i, AdventureData.Relics[i].ID));
        }
        for (int i = 0; i < AdventureData.HideRelics.Count; i++)
        {
            BattleDatas.Add(new stringIntKV("HideRelics_" + i, AdventureData.HideRelics[i].ID));
        }
        for (int i = 0; i < AdventureData.EnemyRelics.Count; i++)
        {
            BattleDatas.Add(new stringIntKV("EnemyRelics_" + i, AdventureData.EnemyRelics[i].ID));
        }
        EventConfig[] ecs = EventConfigDictionary.GetParamAll();
        for (int i = 0; i < ecs.Length; i++)
        {
            // Stores the Enable flag of every event config, not only those of the current world.
            // This keeps the one-time events that have already been used, which GetOneMaelStrom
            // marks with Enable = 0.
            BattleDatas.Add(new stringIntKV("Event_" + ecs[i].ID, ecs[i].Enable));
        }

        for (int i = 0; i < AdventureData.AllCanUseEnemyTeam.Count; i++)
        {
            // Stores each enemy team's PlayState so teams used by GetEnemyTeam (set to 0) are
            // still marked after loading.
            BattleDatas.Add(new stringIntKV("EnemyTeamPlayState_" + AdventureData.AllCanUseEnemyTeam[i].ID, AdventureData.AllCanUseEnemyTeam[i].PlayState));
        }

        BattleDatas.Add(new stringIntKV("Level", AdventureData.Level));
        BattleDatas.Add(new stringIntKV("TotalLevel", AdventureData.TotalLevel));

        // Mode-specific entries are appended to the same list after the shared ones; other modes
        // add nothing.
        switch (Global.Mode)
        {
            case (int)Mode.Adventure:
                SingletonComponent<Mode1Control>.Instance.SaveAdventure(BattleDatas);
                break;
            case (int)Mode.Arena:
                SingletonComponent<Mode2Control>.Instance.SaveAdventure(BattleDatas);
                break;
            default:
                break;
        }

        return BattleDatas;
    }

    /// <summary>
    /// 应用商店实例隐藏，在获取实例时直接生效
    /// </summary>
    public void ApplyShopPackage()
    {
        //隐藏部分实例 且默认解锁
        List<MainShopItemInfo> mpiis = MainShopItemInfoDictionary.GetParamList().FindAll(x => x.Type == 3);
        // Walks the shop items of Type 3. Each one unlocks or relocks the cards and relics listed
        // in its ExtraInfo.
        for (int i = 0; i < mpiis.Count; i++)
        {
            if (mpiis[i].Enable == 0)
                return;

            //如果购买且选择生效
            if (Global.UnlockDatas.GetValue("Shop_" + mpiis[i].ID) == 1 && PlayerPrefs.GetInt("Shop_Equip_" + mpiis[i].ID, 1) == 1)
            {
                // ExtraInfo is read as dash-separated pairs of kind and ID. For example,
                // "1-12-2-5" sets UnlockCard_12 and UnlockRelics_5. Kind 1 is a card, kind 2 is a
                // relic, and any other kind is skipped.
                string[] strs = mpiis[i].ExtraInfo.Split('-');
                for (int t = 0; t < strs.Length; t += 2)
                {
                    switch (strs[t])
                    {
                        case "1":
                            Global.UpdateUnlockData("UnlockCard_" + strs[t + 1], 1);
                            break;
                        case "2":
                            Global.UpdateUnlockData("UnlockRelics_" + strs[t + 1], 1);
                            break;
                    }
                }
            }
            else//未购买或者未选择生效
            {
                // Same pairs as above, but written as 0. Unequipping or not owning the item
                // relocks its contents each time this runs.
                string[] strs = mpiis[i].ExtraInfo.Split('-');
                for (int t = 0; t < strs.Length; t += 2)
                {
                    switch (strs[t])
                    {
                        case "1":
                            Global.UpdateUnlockData("UnlockCard_" + strs[t + 1], 0);
                            break;
                        case "2":
                            Global.UpdateUnlockData("UnlockRelics_" + strs[t + 1], 0);
                            break;
                    }
                }
            }
        }
    }
    #endregion

    #region 普适性直接控制方法  
    #region 从数据库获取实例方法
    /// <summary>
    /// 获取一个敌人
    /// </summary>
    /// <param name="DifficultyLowerLimit">下限</param>
    /// <param name="DifficultyHigherLimit">上限</param>
    /// <returns></returns>
    public EnemyTeam GetEnemyTeam(int DifficultyLowerLimit, int DifficultyHigherLimit)
    {
        // First choice is a team in the half-open difficulty range [lower, higher) whose PlayState
        // is still 1, meaning GetEnemyTeam has not picked it since the state was reset.
        List<EnemyTeam> ecs = AdventureData.AllCanUseEnemyTeam.FindAll(x => x.Difficulty >= DifficultyLowerLimit && x.Difficulty < DifficultyHigherLimit && x.PlayState == 1);
        if (ecs.Count == 0)
        {
            // If every team in range has been used, teams in range are allowed again regardless of
            // PlayState.
            ecs = AdventureData.AllCanUseEnemyTeam.FindAll(x => x.Difficulty >= DifficultyLowerLimit && x.Difficulty < DifficultyHigherLimit);
        }
        if (ecs.Count == 0)
        {
            Debug.LogError(string.Format("找不到可用的对应难度的怪物{0}-{1}", DifficultyLowerLimit, DifficultyHigherLimit));
            ecs = AdventureData.AllCanUseEnemyTeam.FindAll(x => x.Difficulty >= DifficultyLowerLimit && x.Difficulty < DifficultyHigherLimit);
        }
        if (ecs.Count == 0)
        {
            Debug.LogError(string.Format("找不到对应难度的怪物{0}-{1}", DifficultyLowerLimit, DifficultyHigherLimit));
            // Last resort: any team at all is picked, whatever its difficulty, and an error is
            // logged.
            ecs = AdventureData.AllCanUseEnemyTeam;
        }

        // Utils_Mathf.Range is given the list count as its upper bound and the result is used as
        // an index.
        EnemyTeam enemies = ecs[Utils_Mathf.Range(0, ecs.Count)];

        // Marks the chosen team as played so the first filter skips it next time. SaveAdventure
        // stores this state.
        enemies.PlayState = 0;

        return enemies;
    }

    /// <summary>
    /// 获取一个节点内可用事件
    /// </summary>
    /// <param name="layerConfig">地图层级</param>
    /// <param name="withOutEvent">排除的事件</param>
    /// <returns></returns>
    public EventConfig GetOneEvent(LayerConfig layerConfig, List<EventConfig> withOutEvent)
    {
        // The layer number is taken from the last two digits of the layer config ID. For example,
        // ID 305 gives layer 5.
        int layer = layerConfig.ID % 100;

        //1.先获取符合当前世界ID的Param
        List<EventConfig> eps_Temp = EventConfigDictionary.GetParamList().FindAll(x => x.ID < 1000 && x.World.ToList().IndexOf(Global.World) != -1 && !withOutEvent.Contains(x));

        //1.判定确定的范围特殊事件
        List<EventConfig> eps_amount = eps_Temp.FindAll(x => x.LevelRange[0] <= layer && x.LevelRange[1] > layer && x.Enable == 1);
        // result stays null until a tutorial event or a random pick sets it. getEndResult stops
        // both picking loops once something is chosen.
        EventConfig result = null;
        bool getEndResult = false;
        // While the tutorial is not finished, the first call returns event 99 once and sets
        // Tutorial_FirstEvent so later calls skip this branch.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0)
        {
            if (Global.SingleDatas.GetValue("Tutorial_FirstEvent") == 0)
            {
                result = EventConfigDictionary.GetParam(99);
                Global.SingleDatas.SetData("Tutorial_FirstEvent", 1);
                getEndResult = true;
            }
        }

        // This overload runs no Determine check, so the first random candidate that is not
        // excluded is taken.
        while (!getEndResult && eps_amount.Count > 0)
        {
            EventConfig ec = eps_amount[Utils_Mathf.Range(0, eps_amount.Count)];
            eps_amount.Remove(ec);


            getEndResult = true;
            if (getEndResult)
            {
                result = ec;
            }
        }


        //2.如果没有获取 分别为 搜索可重复确定 可重复确定 搜索可重复任意 可重复任意
        if (result == null)
        {
            // Fallbacks widen step by step: repeatable events in the layer's range first, then any
            // repeatable event of this world. Excluded events stay out of both.
            if (eps_amount == null || eps_amount.Count == 0)
            {
                Debug.Log("无可用，搜索符合难度可重复");
                eps_amount = eps_Temp.FindAll(x => x.LevelRange[0] <= layer && x.LevelRange[1] > layer && x.Repeat == 1);
            }
            if (eps_amount == null || eps_amount.Count == 0)
            {
                Debug.LogError("无事件可用:" + Global.World + "--" + layer);
                eps_amount = eps_Temp.FindAll(x => x.Repeat == 1);
            }
            // If every fallback list is empty, the method returns null and the caller has to
            // handle that.
            while (!getEndResult && eps_amount.Count > 0)
            {
                EventConfig ec = eps_amount[Utils_Mathf.Range(0, eps_amount.Count)];
                eps_amount.Remove(ec);


                getEndResult = true;
                if (getEndResult)
                {
                    result = ec;
                }
            }
        }
        return result;
    }


    //不去掉选择过的，节点生成的时候去掉
    public EventConfig GetOneEvent(LayerConfig layerConfig)
    {
        // Same layer math as the other overload. No exclusion list is used; callers remove already
        // chosen events when they build nodes.
        int layer = layerConfig.ID % 100;

        //1.先获取符合当前世界ID的Param
        List<EventConfig> eps_Temp = EventConfigDictionary.GetParamList().FindAll(x => x.ID < 1000 && x.World.ToList().IndexOf(Global.World) != -1);

        //1.判定确定的范围特殊事件
        List<EventConfig> eps_amount = eps_Temp.FindAll(x => x.LevelRange[0] <= layer && x.LevelRange[1] > layer && x.Enable == 1);
        EventConfig result = null;
        bool getEndResult = false;
        // Tutorial override, shared with the other overload and with GetOneMaelStrom through the
        // same Tutorial_FirstEvent flag. Whichever of them runs first uses it up.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0)
        {
            if (Global.SingleDatas.GetValue("Tutorial_FirstEvent") == 0)
            {
                result = EventConfigDictionary.GetParam(99);
                Global.SingleDatas.SetData("Tutorial_FirstEvent", 1);
                getEndResult = true;
            }
        }

        //2.判定确定的范围随机事件
        while (!getEndResult && eps_amount.Count > 0)
        {
            // Candidates are drawn at random without replacement. Each one must pass its Determine
            // condition against the hero's data before it is accepted.
            EventConfig ec = eps_amount[Utils_Mathf.Range(0, eps_amount.Count)];
            eps_amount.Remove(ec);

            getEndResult = DetermineInterPreter.InterPreter(ec.Determine, AdventureData.heroData, AdventureData.heroData, null, null, null);
            if (getEndResult)
            {
                result = ec;
            }
        }


        //2.如果没有获取 分别为 搜索可重复确定 可重复确定 搜索可重复任意 可重复任意
        if (result == null)
        {
            if (eps_amount == null || eps_amount.Count == 0)
            {
                Debug.Log("无可用，搜索符合难度可重复");
                // After the enabled in-range events are used up or rejected, repeatable events in
                // range are tried, then any repeatable event of the world.
                eps_amount = eps_Temp.FindAll(x => x.LevelRange[0] <= layer && x.LevelRange[1] > layer && x.Repeat == 1);
            }
            if (eps_amount == null || eps_amount.Count == 0)
            {
                Debug.LogError("无事件可用:" + Global.World + "--" + layer);
                eps_amount = eps_Temp.FindAll(x => x.Repeat == 1);
            }
            if (eps_amount == null || eps_amount.Count == 0)
            {
                Debug.LogError("当前世界无事件可用:" + Global.World + "--" + layer);
                // Final fallback ignores the world and takes any repeatable event with ID below
                // 1000.
                eps_amount = EventConfigDictionary.GetParamList().FindAll(x => x.ID < 1000 && x.Repeat == 1);
            }
            // Fallback picks are accepted without a Determine check.
            while (!getEndResult && eps_amount.Count > 0)
            {
                EventConfig ec = eps_amount[Utils_Mathf.Range(0, eps_amount.Count)];
                eps_amount.Remove(ec);


                getEndResult = true;
                if (getEndResult)
                {
                    result = ec;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 获取一个节点内可用漩涡
    /// </summary>
    /// <returns></returns>
    public EventConfig GetOneMaelStrom()
    {
        // Collects the maelstrom configs whose World array includes the current world. An entry is
        // added once for each matching element of its World array.
        List<MaelStromConfig> mscs = MaelStromConfigDictionary.GetParamList();
        List<MaelStromConfig> mscs_Temp = new List<MaelStromConfig>();

        for (int i = 0; i < mscs.Count; i++)
        {
            for (int j = 0; j < mscs[i].World.Length; j++)
            {
                if (mscs[i].World[j] == Global.World)
                {
                    mscs_Temp.Add(mscs[i]);
                }
            }
        }

        // Unlike GetOneEvent, the range is tested against TotalLevel, not a layer number taken
        // from a config ID.
        List<MaelStromConfig> eps_amount = mscs_Temp.FindAll(x => x.ID < 1000 && x.Enable == 1 && x.LevelRange[0] <= AdventureData.TotalLevel && x.LevelRange[1] > AdventureData.TotalLevel);


        MaelStromConfig result = null;
        bool endResult = false;
        // Random draw without replacement; each candidate must pass its Determine condition
        // against the hero.
        while (!endResult && eps_amount.Count > 0)
        {
            MaelStromConfig ec = eps_amount[Utils_Mathf.Range(0, eps_amount.Count)];
            eps_amount.Remove(ec);

            endResult = DetermineInterPreter.InterPreter(ec.Determine, AdventureData.heroData, AdventureData.heroData);
            if (endResult)
            {
                result = ec;
            }
        }

        if (result == null)
        {
            // Fallback to repeatable configs, in range first and then at any level. Unlike
            // GetOneEvent, these candidates still have to pass Determine.
            if (eps_amount == null || eps_amount.Count == 0)
            {
                Debug.Log("无可用，搜索符合难度可重复");
                eps_amount = mscs_Temp.FindAll(x => x.ID < 1000 && x.LevelRange[0] <= AdventureData.TotalLevel && x.LevelRange[1] > AdventureData.TotalLevel && x.Repeat == 1);
            }
            if (eps_amount == null || eps_amount.Count == 0)
            {
                Debug.Log("无事件可用");
                eps_amount = mscs_Temp.FindAll(x => x.ID < 1000 && x.Repeat == 1);
            }
            while (!endResult && eps_amount.Count > 0)
            {
                MaelStromConfig ec = eps_amount[Utils_Mathf.Range(0, eps_amount.Count)];
                eps_amount.Remove(ec);

                endResult = DetermineInterPreter.InterPreter(ec.Determine, AdventureData.heroData, AdventureData.heroData);
                if (endResult)
                {
                    result = ec;
                }
            }
        }

        // The tutorial check runs after random selection and overrides its result with config 99
        // the first time.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0)
        {
            if (Global.SingleDatas.GetValue("Tutorial_FirstEvent") == 0)
            {
                result = MaelStromConfigDictionary.GetParam(99);
                Global.SingleDatas.SetData("Tutorial_FirstEvent", 1);
            }
        }

        // The debug switch overrides everything above with a fixed config ID.
        if (Test_Debug.Instance.IsControlEvent)
        {
            result = MaelStromConfigDictionary.GetParam(Test_Debug.Instance.FixedEventID);
        }
        if (result == null)
            return null;
        // Sets Enable to 0 on the dictionary entry, so the first filter leaves it out of later
        // calls. SaveAdventure writes this flag through the event list.
        result.Enable = 0;
        // Returns a new EventConfig built by a JSON round trip. Only fields whose names match
        // between the two types are carried over, and changes to the returned object do not touch
        // the dictionary entry.
        return JsonUtility.FromJson<EventConfig>(JsonUtility.ToJson(result));
    }


    /// <summary>
    /// 合成卡牌
    /// </summary>
    /// <param name="sourceCard1">合成原料1</param>
    /// <param name="sourceCard2">合成原料2</param>
    /// <returns></returns>
    public static Card FusionCard(Card sourceCard1, Card sourceCard2)
    {
        // The fusion tag is drawn from the tags both cards share. If they share none, it is drawn
        // from all tags of both cards, duplicates included.
        int[] nowType = sourceCard1.FusionTag.Intersect(sourceCard2.FusionTag).ToArray();

        if (nowType.Length == 0)
        {
            nowType = new int[sourceCard1.FusionTag.Length + sourceCard2.FusionTag.Length];
            sourceCard1.FusionTag.CopyTo(nowType, 0);
            sourceCard2.FusionTag.CopyTo(nowType, sourceCard1.FusionTag.Length);
        }

        // A single tag is chosen, and the result card must carry that tag.
        int[] tags = new int[] { nowType[Utils_Mathf.Range(0, nowType.Length)] };

        // Candidate results are unlocked, fusion-eligible card-fall entries with ID below 10000
        // that are in the current world and whose card has the chosen tag.
        List<CardsFall> cfs = CardsFallDictionary.GetParamList().FindAll(x => x.ID < 10000 && x.UnlockState == 1
                                                    && x.GetInFusion == 1 && x.Worlds.Contains(Global.World)
                                                    && CardDictionary.GetParam(x.ID).FusionTag.Intersect(tags).ToArray().Length > 0);

        // GetNewParam is called to build the result card from the randomly chosen entry's ID.
        Card c = CardDictionary.GetNewParam(cfs[Utils_Mathf.Range(0, cfs.Count)].ID);

        //升级概率与升级牌强化有关
        int upgradeProbability = 0;
        // Each source card with an ID above 10000 adds 50 to the upgrade chance, so one such card
        // gives 50 and two give 100.
        if (sourceCard1.ID > 10000)
        {
            upgradeProbability += 50;
        }
        if (sourceCard2.ID > 10000)
        {
            upgradeProbability += 50;
        }
        // The result is swapped for its UpgradeCardID card only when the roll succeeds and
        // Utils_Card confirms the card has an upgrade.
        if (upgradeProbability > Utils_Mathf.Range(1, 100))
        {
            if (Utils_Card.CheckCardHasUpgrad(c))
            {
                c = CardDictionary.GetNewParam(c.UpgradeCardID);

            }
        }

        return c;
    }

    /// <summary>
    /// 卡牌复制实例，用于卡牌合成事件
    /// </summary>
    /// <param name="str"></param>
    /// <param name="source"></param>
    /// <param name="target"></param>
    public void CloneSpeAttribute(string str, BattleCardModel source, BattleCardModel target)
    {
        // The string is read in groups of three dash-separated fields: key type, store, and
        // attribute expression. For example, "1-2-A" copies a card-specific key inside FightData.
        string[] strs = str.Split('-');

        for (int i = 0; i < strs.Length; i += 3)
        {
            // Key type "1" prefixes the converted attribute with the card ID and DeckID, so the
            // key belongs to one card instance. Any other value uses the converted attribute alone
            // as the key.
            if (strs[i] == "1")
            {
                string sourceKey = source.Card.ID + "_" + source.DeckID + "_" +
                    AttributeInterPreter.ConvorStringAttribute(strs[i + 2], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), source);
                string targetKey = target.Card.ID + "_" + target.DeckID + "_" +
                    AttributeInterPreter.ConvorStringAttribute(strs[i + 2], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), target);
                // Store "1" copies within Global.AdventureData, which holds run-long data. Any
                // other value copies within Global.FightData.
                if (strs[i + 1] == "1")
                {
                    Global.AdventureData.SetData(targetKey, Global.AdventureData.GetValue(sourceKey));
                }
                else
                {
                    Global.FightData.SetData(targetKey, Global.FightData.GetValue(sourceKey));
                }
            }
            else
            {
                string sourceKey = AttributeInterPreter.ConvorStringAttribute(strs[i + 2], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), source);
                string targetKey = AttributeInterPreter.ConvorStringAttribute(strs[i + 2], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), target);
                if (strs[i + 1] == "1")
                {
                    Global.AdventureData.SetData(targetKey, Global.AdventureData.GetValue(sourceKey));
                }
                else
                {
                    Global.FightData.SetData(targetKey, Global.FightData.GetValue(sourceKey));
                }
            }
        }
    }
    #endregion


    /// <summary>
    /// 获得一个新的卡牌实例ID
    /// </summary>
    /// <returns></returns>
    public int GetOneBattleCardNum()
    {
        // Pre-increments, so with CardDeckIndex at 0 the first call returns 1. Each call gives a
        // new number for the rest of the run.
        AdventureData.CardDeckIndex++;
        return AdventureData.CardDeckIndex;
    }

    /// <summary>
    /// 添加指定ID的卡牌到英雄牌堆 此时modle的必须要确定下来 没有进入战斗 不能复制
    /// </summary>
    /// <param name="bcm">卡牌实例</param>
    public void AddCard(BattleCardModel bcm, UnityAction CallBack = null)
    {
        // StartCoroutine runs the listener until its first yield right away. The first matching
        // WhenGetCard buff is therefore checked before the card is added below, and later buffs
        // run on later frames.
        StartCoroutine(GlobalEventListener(GlobalEventEnum.WhenGetCard, bcm, null, null));


        AdventureData.Cards.Add(bcm);
        HeroStateView.StaticRefresh();

        //运行获取特殊脚本
        if (bcm.Card.GetEvent.baseActions != null && bcm.Card.GetEvent.baseActions.Length > 0)
        {
            StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(bcm.Card.GetEvent.baseActions, BattleHelper.GetHeroData(), bcm, CallBack));
        }
        else
        {
            CallBack?.Invoke();
        }
    }

    /// <summary>
    /// 失去一张卡牌
    /// </summary>
    /// <param name="bcm"></param>
    public void RemoveCard(BattleCardModel bcm)
    {
        // Cards not in the deck are ignored, so the remove script never runs for them.
        if (AdventureData.Cards.Contains(bcm))
        {
            AdventureData.Cards.Remove(bcm);
            HeroStateView.StaticRefresh();

            //运行删除特殊脚本
            if (bcm.Card.RemoveEvent.baseActions != null && bcm.Card.RemoveEvent.baseActions.Length > 0)
            {
                // The remove script is started without waiting for it and without a card
                // reference, because the card has already left the deck.
                StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(bcm.Card.RemoveEvent.baseActions, BattleHelper.GetHeroData(), null, null));
            }
        }
    }


    /// <summary>
    /// 添加一个遗物
    /// </summary>
    /// <param name="relics"></param>
    public void AddRelics(Relics relics, UnityAction OnGetRelics = null, UnityAction OnCancel = null)
    {
        StartCoroutine(Ie_AddRelics(relics, OnGetRelics, OnCancel));
    }
    public IEnumerator Ie_AddRelics(Relics relics, UnityAction OnGetRelics, UnityAction OnCancel)
    {
        // RelicsMax caps the normal relic slots. When they are full, the player has to choose a
        // relic to replace instead.
        if (AdventureData.Relics.Count < AdventureData.RelicsMax)
        {
            AdventureData.Relics.Add(relics);
            if (AdventureData.Relics.Count > 1)
            {
                // Sets the TotalRelics flag once the hero holds more than one relic.
                Global.AdventureData.SetData("TotalRelics", 1);
            }
            HeroStateView.StaticRefresh();

            // Short delay after the view refresh and before the relic's get scripts run.
            yield return new WaitForSeconds(0.1f);

            //运行获取遗物脚本
            if (relics.GetEvents != null && relics.GetEvents.Length > 0)
            {
                // Each get event runs to completion before the next one starts. The delegate sets
                // the flag and WaitUntil blocks on it.
                bool isGetEventFinish = false;
                foreach (var thisRelicsGetEvent in relics.GetEvents)
                {
                    isGetEventFinish = false;
                    StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(thisRelicsGetEvent.baseActions, BattleHelper.GetHeroData(),
                    null,
                    delegate
                    {
                        isGetEventFinish = true;
                    }));

                    yield return new WaitUntil(() => isGetEventFinish == true);
                }
            }
            OnGetRelics?.Invoke();
        }
        else
        {
            // On a full inventory, OnGetRelics runs only after the player confirms a replacement
            // in the browse view.
            ReplaceRelics(relics, OnGetRelics, OnCancel);
        }
        // Waits one physics step, then refreshes the view outside battle and recomputes relic
        // modifiers. On the replace path this happens before the player has chosen.
        yield return new WaitForFixedUpdate();
        if (!Global.Inbattle)
            HeroStateView.StaticRefresh();
        RefreshRelicsEffect();
    }

    /// <summary>
    /// 失去一个遗物
    /// </summary>
    /// <param name="relics"></param>
    public void RemoveRelics(Relics relics)
    {
        //运行失去遗物脚本
        if (relics.RemoveEvents != null && relics.RemoveEvents.Length > 0)
        {
            // Remove scripts are started without waiting, so the relic is taken out of the list
            // while they may still be running.
            foreach (var thisRelicsRemoveEvent in relics.RemoveEvents)
            {
                StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(thisRelicsRemoveEvent.baseActions, BattleHelper.GetHeroData(), null, null));
            }
        }

        // Modifiers are recomputed right after removal so the lost relic's global effects stop
        // applying.
        AdventureData.Relics.Remove(relics);
        RefreshRelicsEffect();
    }


    /// <summary>
    /// 添加一个隐遗物
    /// </summary>
    /// <param name="relics"></param>
    public void AddHideRelics(Relics relics)
    {
        // Hidden relics have no slot cap and never go through the replace view.
        AdventureData.HideRelics.Add(relics);

        //运行获得遗物脚本
        if (relics.GetEvents != null && relics.GetEvents.Length > 0)
        {
            foreach (var thisRelicsGetEvent in relics.GetEvents)
            {
                // Get scripts are started together, without waiting, and run against
                // AdventureData.heroData.
                StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(thisRelicsGetEvent.baseActions, AdventureData.heroData, null, null));
            }
        }

        RefreshRelicsEffect();
    }

    /// <summary>
    /// 失去一个隐遗物
    /// </summary>
    /// <param name="relics"></param>
    public void RemoveHideRelics(Relics relics)
    {
        // Remove scripts run only for a hidden relic the hero actually holds. Modifiers are still
        // recomputed in every case.
        if (AdventureData.HideRelics.Contains(relics))
        {
            //运行失去遗物脚本
            if (relics.RemoveEvents != null && relics.RemoveEvents.Length > 0)
            {
                foreach (var thisRelicsRemoveEvent in relics.RemoveEvents)
                {
                    StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(thisRelicsRemoveEvent.baseActions, BattleHelper.GetHeroData(), null, null));
                }
            }
            AdventureData.HideRelics.Remove(relics);
        }
        RefreshRelicsEffect();
    }


    /// <summary>
    /// 替换特定遗物
    /// </summary>
    /// <param name="relics"></param>
    /// <param name="newRelics"></param>
    public void ReplaceTargetRelics(Relics relics, Relics newRelics)
    {
        // Finds the slot holding a relic with the same ID. If the ID appears more than once, the
        // last matching slot is used.
        int targetId = -1;//目标位置
        for (int i = 0; i < AdventureData.Relics.Count; i++)
        {
            if (AdventureData.Relics[i].ID == relics.ID)
            {
                targetId = i;
            }
        }
        // Replacing in place keeps the relic order that SaveAdventure writes by index.
        if (targetId > -1)
            AdventureData.Relics[targetId] = newRelics;
        else
            Debug.Log("替换遗物出错：" + relics.ID + "--" + newRelics.ID);
    }

    /// <summary>
    /// 结合遗物刷新状态
    /// </summary>
    public void RefreshRelicsEffect()
    {
        // Every modifier is reset to its base value before all relics are applied again. Calling
        // this several times in a row gives the same result and does not stack effects. The shop
        // discount's base is 100 where the rest use 0.
        AdventureData.Event_ShopDiscountsImprove = 100;
        AdventureData.Event_CureImproveInTavern = 0;
        AdventureData.Event_CoinImprove = 0;
        AdventureData.Event_HandCardMaxImprove = 0;
        AdventureData.Event_AmmoMaxImprove = 0;
        AdventureData.Event_RelicsMaxImprove = 0;
        AdventureData.Event_RewardCardImprove = 0;
        AdventureData.Event_RewardcanSelectCardImprove = 0;
        AdventureData.Event_ActionPointMaxImprove = 0;
        AdventureData.Event_ExpImprove = 0;
        AdventureData.Event_ReputeImprove = 0;
        AdventureData.Event_GoldImprove = 0;
        AdventureData.Event_ExpExtra = 0;
        AdventureData.Event_ReputeExtra = 0;
        AdventureData.Event_GoldExtra = 0;

        //正式遗物
        foreach (Relics item in AdventureData.Relics)
        {
            if (item.GlobalEventActionss != null && item.GlobalEventActionss.Length > 0)
            {
                foreach (EventActionTree GlobalEventActions in item.GlobalEventActionss)
                {
                    EventActionInterpreter.Instance.InterpreterGlobalEvent(GlobalEventActions);
                }
            }
        }
        //隐遗物
        foreach (Relics item in AdventureData.HideRelics)
        {
            if (item.GlobalEventActionss != null && item.GlobalEventActionss.Length > 0)
            {
                foreach (EventActionTree GlobalEventActions in item.GlobalEventActionss)
                {
                    EventActionInterpreter.Instance.InterpreterGlobalEvent(GlobalEventActions);
                }
            }
        }
    }

    /// <summary>
    /// Relic waiting to be placed, set by ReplaceRelics and read when the player confirms. A second
    /// ReplaceRelics call before confirming overwrites it.
    /// </summary>
    private Relics relics_Replace;
    /// <summary>
    /// Success callback kept for the confirm step; it is overwritten in the same way.
    /// </summary>
    private UnityAction ReplaceFinish;

    /// <summary>
    /// 打开替换遗物界面 执行替换遗物
    /// </summary>
    /// <param name="relics"></param>
    public void ReplaceRelics(Relics relics, UnityAction OnGetRelics, UnityAction OnCancel = null)
    {
        relics_Replace = relics;
        ReplaceFinish = OnGetRelics;


        // Only relics with canRemove set to 1 are shown, so locked relics cannot be replaced. The
        // cancel callback goes straight to the view.
        ViewBase<RelicsBrowseView>.Instance.Open(AdventureData.Relics.FindAll(x => x.canRemove == 1).ToArray(), ReplaceRelics_OnSelectt, ReplaceRelics_OnConfirm, OnCancel);
    }

    /// <summary>
    /// Selecting a slot shows the replace prompt, and deselecting hides the tooltip.
    /// </summary>
    public void ReplaceRelics_OnSelectt(bool state, GameObject go, TextControl text)
    {
        if (state)
        {
            //获得描述
            text.SetText("UI_Text_Replace");
        }
        else
        {
            TipView.HideTip();
        }
    }
    public void ReplaceRelics_OnConfirm(SelectGroup selectGroup)
    {
        // Runs as a coroutine so the new relic's get scripts can be awaited one after another.
        StartCoroutine(IE_ReplaceRelics_OnConfirm(selectGroup));
    }

    public IEnumerator IE_ReplaceRelics_OnConfirm(SelectGroup selectGroup)
    {
        // For each selected relic view, the old relic's remove scripts are started without
        // waiting, then the new relic takes over its slot.
        foreach (var item in selectGroup.selectedList)
        {
            RelicsView rv = item.GetComponent<RelicsView>();
            //失去遗物执行
            if (rv.Relics.RemoveEvents != null && rv.Relics.RemoveEvents.Length > 0)
            {
                foreach (var thisRelicsRemoveEvent in rv.Relics.RemoveEvents)
                {
                    StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(thisRelicsRemoveEvent.baseActions, BattleHelper.GetHeroData(), null, null));
                }
            }

            ReplaceTargetRelics(rv.Relics, relics_Replace);
            HeroStateView.StaticRefresh();

            //运行获取遗物脚本
            if (relics_Replace.GetEvents != null && relics_Replace.GetEvents.Length > 0)
            {
                // The new relic's get events run one at a time, and each waits for its completion
                // callback.
                bool isGetEventFinish = false;
                foreach (var thisRelicsGetEvent in relics_Replace.GetEvents)
                {
                    isGetEventFinish = false;
                    StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(thisRelicsGetEvent.baseActions, BattleHelper.GetHeroData(),
                    null,
                    delegate
                    {
                        isGetEventFinish = true;
                    }));

                    yield return new WaitUntil(() => isGetEventFinish == true);
                }
            }
        }
        // The stored success callback runs before modifiers are recomputed and the view is
        // refreshed.
        ReplaceFinish?.Invoke();
        RefreshRelicsEffect();
        HeroStateView.StaticRefresh();
    }
    #endregion


    #region 货币区域
    /// <summary>
    /// 检查货币足够
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public bool CheckCoin(int num)
    {
        // True when the hero holds at least num coins. For example, with 30 coins CheckCoin(30) is
        // true and CheckCoin(31) is false.
        return AdventureData.Coins.GetValue() >= num;
    }

    /// <summary>
    /// 改变货币
    /// </summary>
    /// <param name="num"></param>
    public void ChangeCoin(int num)
    {
        // Only gains add to the lifetime CoinsCount statistic; spending leaves it unchanged.
        if (num > 0)
        {
            Global.AdventureData.AddData("CoinsCount", num);
        }
        AdventureData.Coins.ChangeValue(num);
    }

    /// <summary>
    /// 尝试使用货币
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public bool UseCoin(int num)
    {
        // Coins are deducted only when the balance covers the cost. For example, with 30 coins
        // UseCoin(50) returns false and nothing changes.
        bool useable = false;
        if (CheckCoin(num))
        {
            ChangeCoin(-num);
            useable = true;
        }
        return useable;
    }


    #endregion

    #region 基础组件提示界面
    public static void ShowAddCondition(string name, CharacterView cv)
    {
        if (cv == null)
        {
            return;
        }

        // Spawns the condition icon under the canvas and loads its sprite by name from the icons
        // asset bundle.
        GameObject go = SingletonComponent<PrefabManager>.Instance.GetPrefab("Prefab/ViewElement/AddConditionImage");
        Image img = GameObject.Instantiate(go, Vector3.zero, Quaternion.identity, Utils_Transform.GetCanvasRectTransform()).GetComponent<Image>();

        img.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", name);
        // The character's world position is scaled by 100 into canvas local space and raised 300
        // units. The icon then floats 100 units higher over half a second.
        img.transform.localPosition = cv.transform.position * 100 + new Vector3(0, 300, 0);
        img.transform.DOLocalMoveY(img.transform.localPosition.y + 100, 0.5f);
    }


    /// <summary>
    /// 在战斗角色身上弹出效果文字
    /// </summary>
    /// <param name="str"></param>
    /// <param name="color"></param>
    /// <param name="cv"></param>
    public static void ShowText(string str, Color color, CharacterView cv, int fontSize = 60)
    {
        if (cv == null)
        {
            return;
        }

        GameObject go = SingletonComponent<PrefabManager>.Instance.GetPrefab("Prefab/ViewElement/DamageText");
        Text t = GameObject.Instantiate(go, Vector3.zero, Quaternion.identity, Utils_Transform.GetCanvasRectTransform()).GetComponent<Text>();

        // Like ShowAddCondition, but with a random horizontal offset in the -100 to 100 range, so
        // texts popping up together do not stack exactly on top of each other.
        t.transform.localPosition = cv.transform.position * 100 + new Vector3(Utils_Mathf.Range(-100, 100), 300, 0);
        t.transform.DOLocalMoveY(t.transform.localPosition.y + 100, 0.5f);

        t.color = color;
        t.text = str;
        t.fontSize = fontSize;
    }
    #endregion

    #region 全局事件监听器 触发全局事件脚本
    /// <summary>
    /// 全局事件监听器
    /// </summary>
    /// <param name="eventTriggerEnum">触发目标类型（卡牌，遗物）</param>
    /// <param name="triggerCard">触发卡牌 如果有 指定</param>
    /// <param name="triggerRelics">触发遗物 如果有 指定</param>
    public IEnumerator GlobalEventListener(GlobalEventEnum eventTriggerEnum, BattleCardModel triggerCard = null, Relics triggerRelics = null, UnityAction callback = null)
    {
        // Buffs are matched by comparing their WorkTriggerName with the enum member's name.
        string triggerName = eventTriggerEnum.ToString();

        //1.遗物全局事件
        foreach (Relics item in AdventureData.Relics)
        {
            if (item.GlobalBuffs != null)
            {
                foreach (GlobalBuff galBuff in item.GlobalBuffs)
                {
                    if (galBuff.WorkTriggerName == triggerName)
                    {
                        // A buff's actions run only if its determine condition passes against the
                        // hero, with the triggering card passed in.
                        bool ret = DetermineInterPreter.InterPreter(galBuff.determine, BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), triggerCard);

                        if (ret)
                        {
                            // ret is reused as the wait flag. The completion delegate sets it back
                            // to false, so each buff's actions finish before the next buff is
                            // checked.
                            StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(galBuff.baseActions, BattleHelper.GetHeroData(), triggerCard, delegate { ret = false; }));
                            yield return new WaitUntil(() => ret == false);
                        }
                    }
                }
            }
        }

        // Hidden relics are handled after all normal relics, in the same way.
        foreach (Relics item in AdventureData.HideRelics)
        {
            if (item.GlobalBuffs != null)
            {
                foreach (GlobalBuff galBuff in item.GlobalBuffs)
                {
                    if (galBuff.WorkTriggerName == triggerName)
                    {
                        bool ret = DetermineInterPreter.InterPreter(galBuff.determine, BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), triggerCard);

                        if (ret)
                        {
                            StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(galBuff.baseActions, BattleHelper.GetHeroData(), triggerCard, delegate { ret = false; }));
                            yield return new WaitUntil(() => ret == false);
                        }
                    }
                }
            }
        }
        // The callback runs once, after every matching buff has finished.
        callback?.Invoke();
    }
    #endregion
}
