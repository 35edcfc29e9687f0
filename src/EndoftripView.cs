/*
 * Builds the summary screen shown when a run ends, whether won or lost. Open derives gold,
 * reputation and experience from the run's counters and writes them to the global data. It then
 * levels up the current world, unlocks each passed level's card or relic, and saves. The level and
 * experience from before the run stay in lastLevel and lastExp, so Update can replay the gain on
 * the slider frame by frame, with AddOneReward called at each filled bar. A second panel lists the
 * run's cards grouped by type. The continue button passes the totals and reached levels to the
 * reward view, which restarts the game when it closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EndoftripView : ViewBase<EndoftripView> {
    /// <summary>
    /// Title and content pairs 1 to 4 show the fight, event, tavern and shop counts; pair 5 shows
    /// the run time.
    /// </summary>
    private Text Text1_Title;
    private Text Text1_Content;

    private Text Text2_Title;

    private Text Text2_Content;
    private Text Text3_Title;

    private Text Text3_Content;
    private Text Text4_Title;
    private Text Text4_Content;

    private Text Text5_Title;
    private Text Text5_Content;

    private Text imageTitle;
    /// <summary>
    /// Its first three children are the boss icon slots filled in Open.
    /// </summary>
    private Transform bossList;

    private Text Text_Gold;
    private Text Text_Repute;
    private Text Text_Experience;
    private Slider ExperienceSlider;
    private Button Button_Continue;
    private LocalizationListener TipText;

    private Button Button_CardsList, Button_Summer;
    /// <summary>
    /// Level and experience of the current world as read before this run's gain; Update advances
    /// them as the animation passes each level.
    /// </summary>
    private int lastLevel;
    private int lastExp;
    /// <summary>
    /// Number shown on the reward bag badge, raised once per animated level-up.
    /// </summary>
    private int GetRewardNum;
    /// <summary>
    /// 剩余奖励
    /// </summary>
    private List<LevelConfig> canGetRewardLevel;
    /// <summary>
    /// Only Open sets this, so Update animates nothing until Open has run; it can go negative once
    /// the last partial segment is queued.
    /// </summary>
    private float Exp_Get; //获得经验
    private bool actionState; //经验条动作状态
    /// <summary>
    /// Zero means no segment is pending, which also stops the animation branch in Update.
    /// </summary>
    private float NextValue; //下一个值(当前等级最大经验)
    private float actionTime; //周期时间
    private GameObject RewardImage;
    private Text RewardNumTexct;
    #region
    public EndoftripView() {
    }
    #endregion

    #region
    public void Open(int isWin = 0, UnityAction OnInit = null) {
        SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/Defeat");

        Global.Inbattle = false;
        Global.InAdventure = false;

        // A new list on each call; the level loop below fills it and the continue button's lambda
        // captures it.
        canGetRewardLevel = new List<LevelConfig>();

        transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "ending");

        Button_Continue = transform.Find("BodyPanel/SummerPanel/ContinueButton").GetComponent<Button>();
        Button_CardsList = transform.Find("BodyPanel/SummerPanel/CardList").GetComponent<Button>();
        Button_Summer = transform.Find("BodyPanel/CardsListPanel/SummerButton").GetComponent<Button>();
        Button_CardsList.onClick.AddListener(OpenSummer);
        Button_Summer.onClick.AddListener(OpenCardsList);

        Text_Gold = transform.Find("BodyPanel/SummerPanel/Image_Rewards/GoldImage/Num").GetComponent<Text>();
        Text_Repute = transform.Find("BodyPanel/SummerPanel/Image_Rewards/ReputeImage/Num").GetComponent<Text>();
        Text_Experience = transform.Find("BodyPanel/SummerPanel/Image_Rewards/ExperienceSlider/Text_Num").GetComponent<Text>();
        ExperienceSlider = transform.Find("BodyPanel/SummerPanel/Image_Rewards/ExperienceSlider").GetComponent<Slider>();
        RewardImage = transform.Find("BodyPanel/SummerPanel/Image_Rewards/RewardImage").gameObject;
        RewardNumTexct = transform.Find("BodyPanel/SummerPanel/Image_Rewards/RewardImage/Text").GetComponent<Text>();
        // Stays hidden until the first animated level-up in AddOneReward.
        RewardImage.SetActive(false);

        Text1_Title = transform.Find("BodyPanel/SummerPanel/Image_Num/Image/Text_1_Title").GetComponent<Text>();
        Text2_Title = transform.Find("BodyPanel/SummerPanel/Image_Num/Image/Text_2_Title").GetComponent<Text>();
        Text3_Title = transform.Find("BodyPanel/SummerPanel/Image_Num/Image/Text_3_Title").GetComponent<Text>();
        Text4_Title = transform.Find("BodyPanel/SummerPanel/Image_Num/Image/Text_4_Title").GetComponent<Text>();
        Text5_Title = transform.Find("BodyPanel/SummerPanel/Time/Text_Title").GetComponent<Text>();

        Text1_Content = transform.Find("BodyPanel/SummerPanel/Image_Num/Image/Text_1_Content").GetComponent<Text>();
        Text2_Content = transform.Find("BodyPanel/SummerPanel/Image_Num/Image/Text_2_Content").GetComponent<Text>();
        Text3_Content = transform.Find("BodyPanel/SummerPanel/Image_Num/Image/Text_3_Content").GetComponent<Text>();
        Text4_Content = transform.Find("BodyPanel/SummerPanel/Image_Num/Image/Text_4_Content").GetComponent<Text>();
        Text5_Content = transform.Find("BodyPanel/SummerPanel/Time/Text_Content").GetComponent<Text>();

        bossList = transform.Find("BodyPanel/SummerPanel/Image_Num/BossList");
        imageTitle = transform.Find("BodyPanel/Image_Title/Text").GetComponent<Text>();
        imageTitle.GetComponent<LocalizationListener>().Key = WorldConfigDictionary.GetParam(Global.World).Name;
        TipText = transform.Find("BodyPanel/SummerPanel/Tips/Text").GetComponent<LocalizationListener>();
        // Overwrites the stored start with current minus start, so from here on it is read as the
        // elapsed run time in hours, minutes, seconds and total seconds.
        AdventureData.startTime = Utils_Time.GetCurrentTime() - AdventureData.startTime;
        int countArea = (Global.AdventureData.GetValue("BossCount"));

        // Boss count c adds 12 per boss, 5 per boss after the first and 45 per boss after the
        // second; with c = 3 and TotalLevel 20 this gives 20 + 36 + 10 + 45 = 111.
        int baseReward = AdventureData.TotalLevel + (12 * countArea + (countArea > 1 ? (countArea - 1) * 5 : 0) + (countArea > 2 ? (countArea - 2) * 45 : 0));
        // While the tutorial is unfinished, a second tutorial completion earns nothing, because
        // the first-finish flag is already 1; the tip is fixed in that case.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0) {
            if (Global.SingleDatas.GetValue("Tutorial_FirstFinish") == 1) {
                baseReward = 0;
            }
            Global.SingleDatas.SetData("Tutorial_FirstFinish", 1);
            TipText.Key = "Tutorial_FixedTip";
        } else {
            TipText.Key = GameManager.GetOneGameTip();
        }

        // Example: baseReward of 101 gives 404 gold, 101 reputation and 1010 experience before the
        // defeat cut and relic bonuses.
        int addGold = baseReward * 4;
        int addRepute = baseReward;
        int addExp = baseReward * 10;

        //战斗失败
        if (isWin != 1) {
            // Integer math truncates: 404 gold becomes 2828 / 10 = 282. Reputation and experience
            // pass through float but are truncated the same way.
            addGold = addGold * 7 / 10;
            addRepute = (int)((float)addRepute * 7 / 10);
            addExp = (int)((float)addExp * 7 / 10);
        }
        //遗物奖励额外奖励
        addGold = addGold * (100 + AdventureData.Event_GoldImprove) / 100;
        // Each bonus is a percentage applied after the defeat cut, followed by a flat extra. For
        // example, 100 reputation with 20 percent and 5 extra gives 125. The flat gold extra stays
        // out of addGold and is credited only below.
        addRepute = addRepute * (100 + AdventureData.Event_ReputeImprove) / 100 + AdventureData.Event_ReputeExtra;
        addExp = addExp * (100 + AdventureData.Event_ExpImprove) / 100 + AdventureData.Event_ExpExtra;
        // Used only for the SDK finish or fail reports at the end.
        StageConfig stageConfig = StageConfigDictionary.GetParam(Mode1Control.StageID);

        #region
        // Reputation is credited in every mode, unlike gold.
        Global.Repute += addRepute;
        Text_Repute.text = addRepute.ToString();
        Text1_Title.text = "<color=#E5B86E>" + LocalizationManager.GetParam("UI_Text_Fight") + "</color>";
        Text1_Content.text = Global.AdventureData.GetValue("FightCount").ToString();
        Text2_Title.text = "<color=#E5B86E>" + LocalizationManager.GetParam("UI_Text_Event") + "</color>";
        Text2_Content.text = Global.AdventureData.GetValue("EventCount").ToString();
        Text3_Title.text = "<color=#E5B86E>" + LocalizationManager.GetParam("UI_Text_Tavern") + "</color>";
        Text3_Content.text = Global.AdventureData.GetValue("TavernCount").ToString();
        Text4_Title.text = "<color=#E5B86E>" + LocalizationManager.GetParam("UI_Text_MapShop") + "</color>";
        Text4_Content.text = Global.AdventureData.GetValue("ShopCount").ToString();
        #endregion

        #region
        // Adds this run's counters to the lifetime totals.
        Global.SingleDatas.AddData("FightCount", Global.AdventureData.GetValue("FightCount"));
        Global.SingleDatas.AddData("EventCount", Global.AdventureData.GetValue("EventCount"));
        Global.SingleDatas.AddData("TavernCount", Global.AdventureData.GetValue("TavernCount"));
        Global.SingleDatas.AddData("ShopCount", Global.AdventureData.GetValue("ShopCount"));
        #endregion

        #region
        // Only the first three stages have slots. Each boss value packs a team ID and a status:
        // for 1052, 1052 % 10 = 2 shows team 105's icon plus the child overlay. Status 1 shows
        // only the icon and status 0 hides the slot; other remainders leave the slot unchanged.
        for (int i = 0; i < Mode1Control.AllStageID.Length; i++) {
            if (i < 3) {
                Image image = bossList.GetChild(i).GetComponent<Image>();
                int BossState = Global.AdventureData.GetValue("BossID_" + Mode1Control.AllStageID[i]);
                if (BossState % 10 == 0) {
                    image.gameObject.SetActive(false);
                } else if (BossState % 10 == 1) {
                    image.gameObject.SetActive(true);
                    image.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("", EnemyTeamDictionary.GetParam(BossState / 10).EnemyTeamIcons[0]);
                } else if (BossState % 10 == 2) {
                    image.gameObject.SetActive(true);
                    image.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("", EnemyTeamDictionary.GetParam(BossState / 10).EnemyTeamIcons[0]);
                    image.transform.Find("Image").gameObject.SetActive(true);
                }
            }
        }
        #endregion

        #region
        // One hour or more shows H:M:S, for example 01:05:09; shorter runs show only minutes and
        // seconds, for example 05:09.
        if (AdventureData.startTime.Hours > 0) {
            Text5_Title.text = "<color=#E5B86E>" + LocalizationManager.GetParam("UI_Text_Time") + "</color>";
            Text5_Content.text = string.Format("{0}:{1}:{2}", AdventureData.startTime.Hours.ToString().PadLeft(2, '0'), AdventureData.startTime.Minutes.ToString().PadLeft(2, '0'), AdventureData.startTime.Seconds.ToString().PadLeft(2, '0'));
        } else {
            Text5_Title.text = "<color=#E5B86E>" + LocalizationManager.GetParam("UI_Text_Time") + "</color>";
            Text5_Content.text = string.Format("{0}:{1}", AdventureData.startTime.Minutes.ToString().PadLeft(2, '0'), AdventureData.startTime.Seconds.ToString().PadLeft(2, '0'));
        }
        #endregion
        //邪神没有金币
        if (Global.Mode == (int)Mode.Adventure) {
            // Only adventure mode credits gold, including the flat extra that the shown number
            // leaves out. Only this mode sets Exp_Get, so elsewhere the hidden slider never
            // animates, while the level loop below still runs.
            Global.Gold += addGold;
            Global.Gold += AdventureData.Event_GoldExtra;
            Text_Gold.text = addGold.ToString();

            Exp_Get = addExp;
        } else {
            Text_Gold.transform.parent.gameObject.SetActive(false);
            ExperienceSlider.gameObject.SetActive(false);
        }
        #region
        // Read before the new values are saved, so the slider starts from the state before the
        // run.
        lastLevel = Global.SingleDatas.GetValue("Level_World_" + Global.World);
        lastExp = Global.SingleDatas.GetValue("Exp_World_" + Global.World);
        RefreshExpSlider();

        int tempLevel = lastLevel;
        // Example: lastExp 50 plus 200 gained is 250. Against a requirement of 100 that leaves 150
        // and one level; against 120 it leaves 30 and a second level; a requirement of 200 stops
        // the loop, and level +2 with 30 experience is saved.
        int tempExp = lastExp + addExp;
        LevelConfig levelConfig = LevelConfigDictionary.GetParamList().Find(x => x.World == Global.World && x.Level == tempLevel + 1);
        // The comparison is strict, so experience exactly equal to a requirement stays as
        // experience instead of leveling.
        while (levelConfig != null && tempExp > levelConfig.LevelExp) {
            tempExp = tempExp - levelConfig.LevelExp;
            canGetRewardLevel.Add(levelConfig);

            // Unlocks are written now, before the reward view opens. Type 1 unlocks the card and
            // its upgraded ID; type 2 unlocks a relic.
            if (levelConfig.Type == 1) {
                Card card = CardDictionary.GetParam(levelConfig.UnlockItemID);
                Global.UnlockDatas.SetData("FoundCard_" + levelConfig.UnlockItemID, 1);
                Global.UpdateUnlockData("UnlockCard_" + card.ID, 1);
                Global.UpdateUnlockData("UnlockCard_" + card.UpgradeCardID, 1);
            } else if (levelConfig.Type == 2) {
                Global.UnlockDatas.SetData("FoundRelics_" + levelConfig.UnlockItemID, 1);
                Global.UpdateUnlockData("UnlockRelics_" + levelConfig.UnlockItemID, 1);
            }
            tempLevel++;
            levelConfig = LevelConfigDictionary.GetParamList().Find(x => x.World == Global.World && x.Level == tempLevel + 1);
            if (levelConfig != null) {
            } else {
                // At the last configured level the leftover experience is dropped, and the null
                // config ends the loop.
                tempExp = 0;
            }
        }
        Global.SingleDatas.SetData("Level_World_" + Global.World, tempLevel);
        Global.SingleDatas.SetData("Exp_World_" + Global.World, tempExp);
        #endregion
        // The lambda captures the list filled above, so the reward view receives every reached
        // level.
        Button_Continue.onClick.AddListener(() => {
            ShowAllCanGetReward(addGold, AdventureData.Event_GoldExtra, addRepute, canGetRewardLevel);
        });
        CardsSummer();
        // The card list is built once, then its panel is hidden so the summary panel shows first.
        Button_Summer.transform.parent.gameObject.SetActive(false);
        base.Open(OnInit);
        ViewBase<HeroStateView>.Instance.ShowHeroState("BodyPanel/UI_Text_Summary");
        ViewBase<HeroStateView>.Instance.HideBottomButton(false);
        // The run that completes the tutorial only sets the flag; lifetime stats and SDK reports
        // are recorded only on later runs.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0) {
            Global.SingleDatas.SetData("Tutorial_AllFinish", 1);
        } else {
            //统计玩家击杀怪物
            int time = (int)AdventureData.startTime.TotalSeconds;
            Global.SingleDatas.AddData("DefeatEnemies", Global.AdventureData.GetValue("EnemyCount"));
            Global.SingleDatas.AddData("DefeatBosses", Global.AdventureData.GetValue("BossCount"));
            Global.SingleDatas.AddData("Playtime", time);
            // A stored 0 means no victory has been recorded yet, so any winning time replaces it.
            if (isWin == 1 && (time < Global.SingleDatas.GetValue("FastestVictory") || Global.SingleDatas.GetValue("FastestVictory") == 0)) {
                Global.SingleDatas.SetData("FastestVictory", time);
            }
            if (isWin == 1) {
                SDKHelper.FinishLevel(stageConfig.ID.ToString());
                //是否通关全关卡成就
                if (Mode1Control.StageIndex == Mode1Control.AllStageID.Length - 1) {
                    Global.SingleDatas.AddData("BeatTheGame", 1);
                    SingletonComponent<AchievementControl>.Instance.FinishGame(Global.World);
                }
            } else {
                Global.SingleDatas.AddData("Failures", 1);
                SDKHelper.FailLevel(stageConfig.ID.ToString());
            }
        }
        // Persists all the global and per-world changes made above in one save.
        Singleton<Utils_GameSave>.Instance.QuickSave();
    }
    /// <summary>
    /// 经验条
    /// </summary>
    private void Update() {
        // Queues the next segment. It refreshes the slider to lastLevel and lastExp, targets
        // either the bar's end or the point where the gain runs out, then subtracts what the
        // segment uses. With max 100 and value 40, Exp_Get 150 targets 100 and leaves 90; Exp_Get
        // 30 targets 70 and leaves -30, ending the chain.
        if (!actionState && Exp_Get > 0) {
            RefreshExpSlider();
            if (ExperienceSlider.maxValue <= ExperienceSlider.value + Exp_Get) {
                NextValue = ExperienceSlider.maxValue;
            } else {
                NextValue = ExperienceSlider.value + Exp_Get;
            }
            Exp_Get = ExperienceSlider.value + Exp_Get - ExperienceSlider.maxValue;
            LevelConfig levelConfig = LevelConfigDictionary.GetParamList().Find(x => x.World == Global.World && x.Level == lastLevel + 1);
            // Without a next level the bar is already full at the cap, so no animation starts.
            if (levelConfig != null) {
                actionState = true;
                actionTime = 0;
            }
        }
        if (actionState) {
            actionTime += Time.deltaTime;
            float distanceLeft = Mathf.Abs(ExperienceSlider.value - NextValue);
            // Snaps once close. A full bar levels up, resets lastExp, adds a reward and clears
            // actionState, so the next frame queues the next segment. A partial bar keeps
            // actionState set but leaves NextValue at 0, so neither branch runs again.
            if (distanceLeft < 0.02 && NextValue > 0) {
                ExperienceSlider.value = NextValue;
                if (NextValue == ExperienceSlider.maxValue) {
                    lastLevel += 1;
                    lastExp = 0;
                    AddOneReward();
                    actionState = false;
                } else {
                    lastExp = (int)NextValue;
                }
                NextValue = 0;
                Text_Experience.text = ExperienceSlider.value + "/" + ExperienceSlider.maxValue;
            } else if (NextValue > 0){
                // The factor grows with elapsed time and shrinks with distance, with a floor of
                // 0.05. For example, deltaTime 0.016, actionTime 0.5 and distance 100 give 0.0096,
                // which is raised to 0.05 and moves 5 percent of the gap.
                ExperienceSlider.value = Mathf.Lerp(ExperienceSlider.value, NextValue, Mathf.Clamp(Time.deltaTime * 120 * actionTime / distanceLeft, 0.05f, 100));
                Text_Experience.text = ExperienceSlider.value + "/" + ExperienceSlider.maxValue;
            }
        }
    }
    /// <summary>
    /// 刷新经验条
    /// </summary>
    private void RefreshExpSlider() {
        // Normally the bar spans the next level's requirement and starts at lastExp. At the top
        // level it shows the current requirement as full, and zeroing Exp_Get stops any further
        // segments.
        LevelConfig levelConfig = LevelConfigDictionary.GetParamList().Find(x => x.World == Global.World && x.Level == lastLevel + 1);
        if (levelConfig != null) {
            ExperienceSlider.maxValue = levelConfig.LevelExp;
            ExperienceSlider.value = lastExp;
            Text_Experience.text = ExperienceSlider.value + "/" + ExperienceSlider.maxValue;
        } else {
            levelConfig = LevelConfigDictionary.GetParamList().Find(x => x.World == Global.World && x.Level == lastLevel);

            ExperienceSlider.maxValue = levelConfig.LevelExp;
            ExperienceSlider.value = levelConfig.LevelExp;
            Text_Experience.text = ExperienceSlider.value + "/" + ExperienceSlider.maxValue;
            Exp_Get = 0;
        }
    }
    /// <summary>
    /// 增加一个奖励
    /// </summary>
    public void AddOneReward() {
        GetRewardNum++;
        // The icon, named by the current world, is loaded only on the first reward, while the
        // image is still hidden.
        if (!RewardImage.activeSelf) {
            RewardImage.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Icon_rewardbag0" + Global.World);
        }
        RewardImage.SetActive(true);
        RewardNumTexct.text = GetRewardNum.ToString();
    }
    public void ShowAllCanGetReward(int gold, int ExtraGold, int repute, List<LevelConfig> levelConfigs) {
        // The game restarts only when the reward view calls its close callback; this view closes
        // at once.
        ViewBase<UnlockRewardView>.Instance.Open(gold, ExtraGold, repute, levelConfigs, null, () => {
            SingletonComponent<GameManager>.Instance.ReStartGame();
        });
        Close();
    }
    #endregion

    #region
    public void CardsSummer() {
        List<BattleCardModel> cards = AdventureData.Cards;
        AddCardsToPanel("UI_Text_Melee", cards.FindAll(x => x.Card.CardType == CardTypeEnum.Melee));
        AddCardsToPanel("UI_Text_Range", cards.FindAll(x => x.Card.CardType == CardTypeEnum.Range));
        AddCardsToPanel("UI_Text_Skill", cards.FindAll(x => x.Card.CardType == CardTypeEnum.Skill));
        AddCardsToPanel("UI_Text_Curse", cards.FindAll(x => x.Card.CardType == CardTypeEnum.Curse));
        RectTransform content = transform.Find("BodyPanel/CardsListPanel/Image/Viewport/Content").GetComponent<RectTransform>();
        GridLayoutGroup grid = content.GetComponent<GridLayoutGroup>();
        int NumberPerLine = 12; //每行数量
        // Children are grouped in runs of 12, with the count rounded up and raised to at least 3.
        // For example, 30 children give 3 and 50 give 5; width is columns times cell plus spacing,
        // minus 20.
        int columnCount = content.childCount % NumberPerLine > 0 ? (content.childCount / NumberPerLine + 1) : (content.childCount / NumberPerLine);
        columnCount = Mathf.Clamp(columnCount, 3, columnCount);
        content.sizeDelta = new Vector2(columnCount * (grid.cellSize.x + grid.spacing.x) - 20, content.sizeDelta.y);

        // Badge shows the total number of cards in the run, duplicates included.
        Button_CardsList.transform.Find("NumImage/Text").GetComponent<Text>().text = cards.Count.ToString();
    }

    public void AddCardsToPanel(string TypeName, List<BattleCardModel> cards) {
        // An empty type adds nothing, not even a heading.
        if (cards.Count > 0) {
            Transform content = transform.Find("BodyPanel/CardsListPanel/Image/Viewport/Content");
            // Before every type but the first, one blank label is added as a separator, unless the
            // content ends exactly on a multiple of 12 children.
            if (TypeName != "UI_Text_Melee") {
                if (content.childCount % 12 != 0) {
                    SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/CardsListPanelText", Vector3.zero, Vector3.one, content).GetComponent<Text>();
                }
            }
            Text headingLabel = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/CardsListPanelText", Vector3.zero, Vector3.one, content).GetComponent<Text>();
            headingLabel.text = "  <color=#F7C479>" + LocalizationManager.GetParam(TypeName) + "</color> " + cards.Count;

            // IDs are sorted, then each copy adds 1 under its ID key in the register, whose value
            // is shown as the copy count; three copies give X3.
            List<int> cradsIDLists = new List<int>();
            for (int i = 0; i < cards.Count; i++) {
                cradsIDLists.Add(cards[i].Card.ID);
            }
            cradsIDLists.Sort();

            DataRegister cardIdCounts = new DataRegister();
            for (int i = 0; i < cradsIDLists.Count; i++) {
                cardIdCounts.AddData(cradsIDLists[i].ToString(), 1);
            }
            List<stringIntKV> cardIdCountList = cardIdCounts.ToArray();
            for (int i = 0; i < cardIdCountList.Count; i++) {
                Text cardLineLabel = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/CardsListPanelText",Vector3.zero, Vector3.one, content).GetComponent<Text>();
                string cardLine = "X" + cardIdCountList[i].value;
                int cardID = Int32.Parse(cardIdCountList[i].name);

                // IDs above 10000 are shown in green with an asterisk.
                if (cardID > 10000) {
                    cardLine += "  " + "<color=#9BE254>" + LocalizationManager.GetParam(CardDictionary.GetParam(cardID).CardName) + "*</color>";
                } else {
                    cardLine += "  " + LocalizationManager.GetParam(CardDictionary.GetParam(cardID).CardName);
                }
                cardLineLabel.text = cardLine;
            }
        }
    }

    /// <summary>
    /// Hides the panel holding Button_CardsList and shows the one holding Button_Summer;
    /// OpenCardsList does the reverse.
    /// </summary>
    public void OpenSummer() {
        Button_CardsList.transform.parent.gameObject.SetActive(false);
        Button_Summer.transform.parent.gameObject.SetActive(true);
    }
    public void OpenCardsList() {
        Button_CardsList.transform.parent.gameObject.SetActive(true);
        Button_Summer.transform.parent.gameObject.SetActive(false);
    }
    #endregion

    public override void Doback() {
        // Shows the quit message before the base back handling.
        MessageView.Msg_QuitGame();
        base.Doback();
    }
}
