/*
 * Shows the arena end-of-run summary: elapsed time, a tip, the deck grouped by card type, enemy
 * team icons per layer, kill counts per race and the reached layer. It also grants unclaimed arena
 * layer rewards, updates per-hero and global best records, and quick-saves. Open does all of this
 * on every call, but the panel lookups, background sprite and music run only while isInit is
 * false. The Continue button leads to ShowAllCanGetReward, which lists gold rewards in
 * ArenaRewardView when there are any and restarts the game in either case. OpenSummer and
 * OpenCardsList swap which of the two panels is visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class EndofarenaView : ViewBase<EndofarenaView>
{
    Text timeTitle;
    Text timeContent;
    Image backgroundImage;
    Button Button_CardsList;
    Button Button_Summer;
    Button Button_Continue;
    LocalizationListener TipText;

    Transform bossList;
    Transform enemyList;
    LocalizationListener titleText;
    List<ArenaLayerRewardInfo> rewardsInfo;

    public override void Open(UnityAction OnInit = null)
    {
        if (!isInit)
        {
            //播放背景音乐
            SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/Defeat");
            backgroundImage = transform.Find("BackgroundImage").GetComponent<Image>();
            Button_CardsList = transform.Find("BodyPanel/SummerPanel/CardList").GetComponent<Button>();
            Button_Summer = transform.Find("BodyPanel/CardsListPanel/SummerButton").GetComponent<Button>();
            Button_Continue = transform.Find("BodyPanel/SummerPanel/ContinueButton").GetComponent<Button>();
            timeTitle = transform.Find("BodyPanel/SummerPanel/Time/Text_Title").GetComponent<Text>();
            timeContent = transform.Find("BodyPanel/SummerPanel/Time/Text_Content").GetComponent<Text>();
            TipText = transform.Find("BodyPanel/SummerPanel/Tips/Text").GetComponent<LocalizationListener>();
            bossList = transform.Find("BodyPanel/SummerPanel/Image_Num/BossList");
            enemyList = transform.Find("BodyPanel/SummerPanel/Image_Num/EnemyList");
            titleText = transform.Find($"BodyPanel/Image_Title/Text").GetComponent<LocalizationListener>();

            backgroundImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Arena_Background");
            backgroundImage.gameObject.SetActive(true);
        }
        base.Open(OnInit);
        Button_CardsList.onClick.AddListener(OpenSummer);
        Button_Summer.onClick.AddListener(OpenCardsList);
        int winLevel;
        // A layer counts as reached only if its win state is 1. For example, at Level 4 a won last
        // layer gives winLevel 4, and anything else gives 3.
        if (Global.AdventureData.GetValue($"Arena_WinState_Layer_{AdventureData.Level}") == 1)
        {
            winLevel = AdventureData.Level;
        }
        else
        {
            winLevel = AdventureData.Level - 1;
        }
        // On entry startTime must hold the run's start timestamp; after this subtraction it holds
        // the elapsed duration, which the record code below reads through TotalSeconds.
        AdventureData.startTime = Utils_Time.GetCurrentTime() - AdventureData.startTime;
        if (AdventureData.startTime.Hours > 0)
        {
            timeTitle.text = $"<color=#E5B86E>{LocalizationManager.GetParam("UI_Text_Time")}</color>";
            // Example: 1 h 5 min 3 s shows as "01:05:03", and under an hour, 4 min 7 s shows as
            // "04:07".
            timeContent.text = string.Format("{0}:{1}:{2}", AdventureData.startTime.Hours.ToString().PadLeft(2, '0'), AdventureData.startTime.Minutes.ToString().PadLeft(2, '0'), AdventureData.startTime.Seconds.ToString().PadLeft(2, '0'));
        }
        else
        {
            timeTitle.text = $"<color=#E5B86E>{LocalizationManager.GetParam("UI_Text_Time")}</color>";
            timeContent.text = string.Format("{0}:{1}", AdventureData.startTime.Minutes.ToString().PadLeft(2, '0'), AdventureData.startTime.Seconds.ToString().PadLeft(2, '0'));
        }

        //提示
        TipText.Key = GameManager.GetOneGameTip();

        CardsSummer();

        List<string> IconName = new List<string>();
        List<int> winOrLose = new List<int>();
        // Walks layers 1 to Level and skips any layer with no stored team ID or no team icons.
        // Each icon of a team gets that layer's win state, so a team with three icons adds three
        // entries with the same state.
        for (int i = 1; i <= AdventureData.Level; i++)
        {
            int teamLayerID = Global.AdventureData.GetValue($"Arena_Layer_EnemyTeamID_{i}");
            if (teamLayerID > 0)
            {
                EnemyTeam enemyTeam = EnemyTeamDictionary.GetParam(teamLayerID);
                if (enemyTeam != null && enemyTeam.EnemyTeamIcons != null)
                {
                    int ws = Global.AdventureData.GetValue($"Arena_WinState_Layer_{i}");
                    foreach (var item in enemyTeam.EnemyTeamIcons)
                    {
                        IconName.Add(item);
                        winOrLose.Add(ws);
                    }
                }
            }
        }
        // Icons wrap into the five bossList slots through i % 5. For the first five entries the
        // sprite is loaded and shown when the state is 1 or 2, and state 2 also shows the tag
        // image. From the sixth entry on, the slot is reused without a new sprite and its
        // CountImage is turned on; for example, seven icons add count overlays to slots 0 and 1.
        // Other states leave the slot as it was.
        for (int i = 0; i < IconName.Count; i++)
        {
            int slotIndex = i % 5;
            Image roleImage = bossList.GetChild(slotIndex).GetComponent<Image>();
            Transform countImage = roleImage.transform.Find("CountImage");
            Transform roleTag = roleImage.transform.Find("Image");
            if (i < winOrLose.Count)
            {
                if (slotIndex == i)
                {
                    if (winOrLose[i] == 1)
                    {
                        roleImage.gameObject.SetActive(true);
                        roleImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("", IconName[i]);
                    }
                    else if (winOrLose[i] == 2)
                    {
                        roleImage.gameObject.SetActive(true);
                        roleImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("", IconName[i]);
                        roleTag.gameObject.SetActive(true);
                    }
                }
                else
                {
                    countImage.gameObject.SetActive(true);
                    if (winOrLose[i] == 1)
                    {
                        roleImage.gameObject.SetActive(true);
                    }
                    else if (winOrLose[i] == 2)
                    {
                        roleImage.gameObject.SetActive(true);
                        roleTag.gameObject.SetActive(true);
                    }
                }
            }
        }
        // enemyList must have at least three children in the order human, undead, specter.
        Transform humanRace = enemyList.GetChild(0);
        Transform undeadRace = enemyList.GetChild(1);
        Transform specterRace = enemyList.GetChild(2);


        humanRace.Find("Image").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("", "Race_Human");
        undeadRace.Find("Image").GetComponent <Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("", "Race_Undead");
        specterRace.Find("Image").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("", "Race_Specter");

        LocalizationListener human = humanRace.Find("Text").GetComponent<LocalizationListener>();
        // Kill counts are read from the KillHumanNum, KillUndeadNum and KillSpecterNum entries of
        // the adventure data.
        human.NextStr = $"  <color=#FFFFFF>{Global.AdventureData.GetValue("KillHumanNum")}</color>";
        human.Key = "UI_Text_Human";

        LocalizationListener undead = undeadRace.Find("Text").GetComponent<LocalizationListener>();
        undead.NextStr = $"  <color=#FFFFFF>{Global.AdventureData.GetValue("KillUndeadNum")}</color>";
        undead.Key = "UI_Text_Undead";

        LocalizationListener Specter = specterRace.Find("Text").GetComponent<LocalizationListener>();
        Specter.NextStr = $"  <color=#FFFFFF>{Global.AdventureData.GetValue("KillSpecterNum")}</color>";
        Specter.Key = "UI_Text_Specter";

        Button_Continue.onClick.RemoveAllListeners();

        Button_Continue.onClick.RemoveAllListeners();
        Button_Continue.onClick.AddListener(() =>
        {
            SingletonComponent<GameManager>.Instance.ReStartGame();
        });
        ViewBase<HeroStateView>.Instance.ShowHeroState("BodyPanel/UI_Text_Summary");
        ViewBase<HeroStateView>.Instance.HideBottomButton(false);
        // Picks rewards for the current hero whose LayerToUnlock is at most winLevel and whose
        // claimed flag is still 0. For example, winLevel 3 grants every unclaimed reward for
        // layers 1 to 3.
        rewardsInfo = ArenaLayerRewardInfoDictionary.GetParamList().FindAll(x => x.Hero == Global.CurrentSelectSkin.HeroID && x.LayerToUnlock <= winLevel && Global.UnlockDatas.GetValue($"ArenaLayerReward_{Global.CurrentSelectSkin.HeroID}_{x.LayerToUnlock}") == 0);
        for (int i = 0; i < rewardsInfo.Count; i++)
        {
            // The effect runs as a coroutine on GameManager rather than this view, so it does not
            // depend on this view staying active. The claimed flag is set right after starting it,
            // so a later run will not grant it again.
            SingletonComponent<GameManager>.Instance.StartCoroutine(SingletonComponent<EventActionInterpreter>.Instance.IE_InterpreterEventEffect(rewardsInfo[i].ItemEffect.baseActions, BattleHelper.GetHeroData(), null, null));
            Global.UnlockDatas.SetData($"ArenaLayerReward_{Global.CurrentSelectSkin.HeroID}_{rewardsInfo[i].LayerToUnlock}", 1);
        }
        // This replaces the ReStartGame listener added above, so once Open returns only the reward
        // display is wired to Continue.
        Button_Continue.onClick.RemoveAllListeners();
        Button_Continue.onClick.AddListener(() =>
        {
            ShowAllCanGetReward(rewardsInfo);
        });

        titleText.NextStr = $" {winLevel}";
        titleText.Key = "UI_Text_Arena";
        // Records update only when the stored per-hero best layer is at most winLevel. If it is
        // equal, the time is replaced when none is stored (0) or the run was faster, for example
        // 600 s replaced by 540 s. If it is lower, both layer and time are overwritten. A stored
        // best above winLevel changes nothing.
        if (Global.SingleDatas.GetValue("Arena_Best_" + Global.CurrentSelectSkin.HeroID) <= winLevel)
        {
            int runSeconds = (int)AdventureData.startTime.TotalSeconds;
            int bestTime = Global.SingleDatas.GetValue("Arena_Best_Time_" + Global.CurrentSelectSkin.HeroID);
            if (Global.SingleDatas.GetValue("Arena_Best_" + Global.CurrentSelectSkin.HeroID) == winLevel)
            {
                if (bestTime == 0 || bestTime > runSeconds)
                {
                    Global.SingleDatas.SetData("Arena_Best_Time_" + Global.CurrentSelectSkin.HeroID, runSeconds);
                }
            }
            else if (Global.SingleDatas.GetValue("Arena_Best_" + Global.CurrentSelectSkin.HeroID) < winLevel)
            {
                Global.SingleDatas.SetData("Arena_Best_" + Global.CurrentSelectSkin.HeroID, winLevel);
                Global.SingleDatas.SetData("Arena_Best_Time_" + Global.CurrentSelectSkin.HeroID, runSeconds);
            }
        }
        // The global best keeps only the highest layer across all heroes, with no time.
        if (Global.SingleDatas.GetValue("Arena_Best") < winLevel)
        {
            Global.SingleDatas.SetData("Arena_Best", winLevel);
        }
        // Saves the best records and reward flags written above.
        Singleton<Utils_GameSave>.Instance.QuickSave();
    }
    /// <summary>
    /// Rewards were already applied in Open; this only displays them. It collects the first value
    /// of every AddGold action and ignores other action kinds. It opens ArenaRewardView with a
    /// restart callback when any gold was found, otherwise restarts at once, and closes this view
    /// in both cases.
    /// </summary>
    public void ShowAllCanGetReward(List<ArenaLayerRewardInfo> rewardList)
    {
        List<string> values = new List<string>();
        for (int i = 0; i < rewardList.Count; i++)
        {
            foreach (var item in rewardList[i].ItemEffect.baseActions)
            {
                if (item.name == "AddGold")
                {
                    values.Add(item.values[0]);
                }
            }
        }
        if (values.Count > 0)
        {
            ViewBase<ArenaRewardView>.Instance.Open(values, null, () => { SingletonComponent<GameManager>.Instance.ReStartGame(); });
        }
        else
        {
            SingletonComponent<GameManager>.Instance.ReStartGame();
        }
        Close();
    }
    public void OpenSummer()
    {
        // Button_CardsList's parent panel is hidden and Button_Summer's parent panel is shown;
        // OpenCardsList does the reverse.
        Button_CardsList.transform.parent.gameObject.SetActive(false);
        Button_Summer.transform.parent.gameObject.SetActive(true);
    }
    public void OpenCardsList()
    {
        Button_CardsList.transform.parent.gameObject.SetActive(true);
        Button_Summer.transform.parent.gameObject.SetActive(false);
    }
    public void CardsSummer()
    {
        //HaveCardsList
        List<BattleCardModel> cards = AdventureData.Cards;
        AddCardsToPanel("UI_Text_Melee", cards.FindAll(x => x.Card.CardType == CardTypeEnum.Melee));
        AddCardsToPanel("UI_Text_Range", cards.FindAll(x => x.Card.CardType == CardTypeEnum.Range));
        AddCardsToPanel("UI_Text_Skill", cards.FindAll(x => x.Card.CardType == CardTypeEnum.Skill));
        AddCardsToPanel("UI_Text_Curse", cards.FindAll(x => x.Card.CardType == CardTypeEnum.Curse));
        RectTransform content = transform.Find("BodyPanel/CardsListPanel/Image/Viewport/Content").GetComponent<RectTransform>();
        GridLayoutGroup gridLayout = content.GetComponent<GridLayoutGroup>();
        int n = 12;
        // Entries fill columns of 12. The column count is the ceiling of the child count over 12,
        // and at least 3; for example, 30 children give 3 columns and 40 give 4. The width is
        // columns times (cell width + spacing) minus 20.
        int columnCount = ((content.childCount % n > 0) ? (content.childCount / n + 1) : (content.childCount / n));
        columnCount = Mathf.Clamp(columnCount, 3, columnCount);
        content.sizeDelta = new Vector2(columnCount * (gridLayout.cellSize.x + gridLayout.spacing.x) - 20, content.sizeDelta.y);

        Button_CardsList.transform.Find("NumImage/Text").GetComponent<Text>().text = $"{cards.Count}";
    }
    public void AddCardsToPanel(string TypeName, List<BattleCardModel> cards)
    {
        // An empty group adds nothing, so the deck list has no header for a card type the deck
        // lacks.
        if (cards.Count > 0)
        {
            Transform parentObj = transform.Find("BodyPanel/CardsListPanel/Image/Viewport/Content");
            //占位符
            if (TypeName != "UI_Text_Melee")
            {
                //个数
                if (parentObj.childCount % 12 != 0)
                {
                    Text PlaceholderText = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/CardsListPanelText", Vector3.zero, Vector3.one, parentObj).GetComponent<Text>();
                }
            }

            Text cardsListPanelText = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/CardsListPanelText", Vector3.zero, Vector3.one, parentObj).GetComponent<Text>();
            cardsListPanelText.text = $"  <color=#F7C479>{LocalizationManager.GetParam(TypeName)}</color> {cards.Count}";
            List<int> vs = new List<int>();
            for (int i = 0; i < cards.Count; i++)
            {
                vs.Add(cards[i].Card.ID);
            }
            // IDs are sorted and each is registered with value 1; the line below prints the stored
            // value after "X" as the copy count for that ID.
            vs.Sort();
            DataRegister keyValuePairs = new DataRegister();
            for (int i = 0; i < vs.Count; i++)
            {
                keyValuePairs.AddData(vs[i].ToString(), 1);
            }

            List<stringIntKV> stringIntKVs = keyValuePairs.ToArray();
            for (int i = 0; i < stringIntKVs.Count; i++)
            {
                Text CardsText = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/CardsListPanelText", Vector3.zero, Vector3.one, parentObj).GetComponent<Text>();
                string N = $"X{stringIntKVs[i].value}";
                int ID = int.Parse(stringIntKVs[i].name);
                // IDs above 10000 are shown in green with a trailing asterisk.
                if (ID > 10000)
                {
                    N += $"  <color=#9BE254>{LocalizationManager.GetParam(CardDictionary.GetParam(ID).CardName)}*</color>";
                }
                else
                {
                    N += $"  {LocalizationManager.GetParam(CardDictionary.GetParam(ID).CardName)}";
                }
                CardsText.text = N;
            }
        }
    }
}
