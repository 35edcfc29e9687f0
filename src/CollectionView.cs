/*
 * Shows a scrollable collection of cards and relics, split into tabs, where items not yet found
 * appear as the placeholder entry 0 with tips turned off. The first Open caches UI references and
 * builds a base card list and an index-aligned upgraded list. ResetToAll splits both lists by card
 * type, sizes rows from the prefab width and starts the loop list. A toggle change, a filter
 * change from Refresh, or the upgrade toggle sets showCards, ShowItemType and ItemCount.
 * LoopListView2 then calls OnGetItemByIndex to fill each row from those fields, so they must be
 * set before rows are rebuilt.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using SuperScrollView;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CollectionView : ViewBase<CollectionView>
{
    /// <summary>
    /// Number of cells per row. The 6 holds only until Open recomputes it from the row prefab
    /// width. Both the row-count formula and OnGetItemByIndex use it.
    /// </summary>
    private int rowMax = 6;

    /// <summary>
    /// Tab last applied by RefreshLoopScrollView. When needToBeDifferent is true, a toggle equal to
    /// this one causes no rebuild.
    /// </summary>
    public Toggle currentToggle;

    private Text CollectionText;

    private Image background;

    private Button BackBtn;

    private RectTransform contentTrans;

    private ToggleGroup TopToggleGroup;

    private SelectGroup selectGroup;

    private Toggle upgradeToggle;

    private Button searchButton;

    /// <summary>
    /// Filter type last applied by Refresh. 0 means unfiltered, and ResetToAll sets it back to 0.
    /// </summary>
    private int currentType;

    /// <summary>
    /// 1 renders card cells from showCards and 2 renders relic cells from AllRelics.
    /// OnGetItemByIndex reads it for every row.
    /// </summary>
    private int ShowItemType = 1;

    private LoopListView2 mLoopListView;

    /// <summary>
    /// Item count of the current tab. It sets the row count and the last valid cell index.
    /// </summary>
    private int ItemCount;

    private int FoundItemCount;

    /// <summary>
    /// Reference to whichever list the active card tab reads. It is not a copy.
    /// </summary>
    private List<BattleCardModel> showCards;

    /// <summary>
    /// Base cards with IDs 1 to 9999.
    /// </summary>
    private List<BattleCardModel> AllCards;
    /// <summary>
    /// Parallel to AllCards: index i holds the upgraded model of AllCards[i], or that same model
    /// when the card has no upgrade.
    /// </summary>
    private List<BattleCardModel> AllUpgradeCards;
    /// <summary>
    /// The four type fields alias either the Upgrade or the Unupgrade lists below, depending on the
    /// upgrade toggle.
    /// </summary>
    private List<BattleCardModel> MeleeCards;
    private List<BattleCardModel> RangeCards;
    private List<BattleCardModel> SkillCards;
    private List<BattleCardModel> CurseCards;
    /// <summary>
    /// Per-type partitions that ResetToAll builds and that Refresh may narrow by filter.
    /// </summary>
    private List<BattleCardModel> MeleeUpgradeCards;
    private List<BattleCardModel> RangeUpgradeCards;
    private List<BattleCardModel> SkillUpgradeCards;
    private List<BattleCardModel> CurseUpgradeCards;
    private List<BattleCardModel> MeleeUnupgradeCards;
    private List<BattleCardModel> RangeUnupgradeCards;
    private List<BattleCardModel> SkillUnupgradeCards;
    private List<BattleCardModel> CurseUnupgradeCards;

    /// <summary>
    /// Relics with IDs 1 to 8999, narrowed when a filter type is active.
    /// </summary>
    private List<Relics> AllRelics;

    /// <summary>
    /// Tab whose colours were last set to highlighted. It is turned back to yellow when another tab
    /// becomes current.
    /// </summary>
    private Toggle lastToggle;

    public override void Open(UnityAction OnInit = null)
    {
        // Setup runs only while isInit is false. Every open still refreshes the player state view
        // and calls base.Open.
        if (!isInit)
        {
            //InitUI
            upgradeToggle = transform.Find("BodyPanel/Upgrade").GetComponent<Toggle>();
            // Clearing first means this toggle holds only the upgrade handler at this point.
            upgradeToggle.onValueChanged.RemoveAllListeners();
            upgradeToggle.onValueChanged.AddListener(OnUpgradeValueChange);
            searchButton = transform.Find("BodyPanel/Search").GetComponent<Button>();
            background = transform.Find("BackgroundImage").GetComponent<Image>();
            background.sprite = AssetbundleLoader.Instance.LoadSprite("backgrounds_images", "Market_bk");
            BackBtn = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
            TopToggleGroup = transform.Find("BodyPanel").GetComponent<ToggleGroup>();
            contentTrans = transform.Find("BodyPanel/ScrollView/Viewport/Content").GetComponent<RectTransform>();
            CollectionText = transform.Find("BodyPanel/Text").GetComponent<Text>();

            //InitListener
            BackBtn.onClick.AddListener(Close);
            mLoopListView = transform.Find("BodyPanel/ScrollView").GetComponent<LoopListView2>();

            //InitSelectGroup
            selectGroup = this.gameObject.GetComponent<SelectGroup>();
            if (selectGroup == null)
            {
                selectGroup = this.gameObject.AddComponent<SelectGroup>();
            }
            // Selection changes on cells in this group are routed to OnSelectElenent.
            selectGroup.InitComponent(1, 1, OnSelectElenent, null);

            // Every toggle under this view gets OnValueChange, which fires both for the toggle
            // turned on and the one turned off. If the upgrade toggle is found here, its changes
            // also reach RefreshLoopScrollView(true), which does nothing while the tab is
            // unchanged.
            Toggle[] toggles = transform.GetComponentsInChildren<Toggle>();
            for (int i = 0; i < toggles.Length; i++)
            {
                toggles[i].onValueChanged.AddListener(OnValueChange);
            }

            //InitCard
            AllCards = new List<BattleCardModel>();
            AllUpgradeCards = new List<BattleCardModel>();
            // Opens the filter view with the filter type now applied.
            searchButton.onClick.AddListener(delegate {
                ViewBase<CollectionFilterView>.Instance.Open(currentType);
            });

            // Only IDs from 1 to 9999 are taken, so entry 0 and IDs of 10000 or more are left out
            // of the base list.
            foreach (Card card in CardDictionary.GetParamAll())
            {
                if (card.ID > 0 && card.ID < 10000)
                {
                    AllCards.Add(new BattleCardModel(card, BattleCardState.MIDDLE, false));
                }
            }

            // Keeps AllUpgradeCards index-aligned with AllCards. OnUpgradeValueChange depends on
            // this alignment to map an upgraded cell back to its base card.
            foreach (BattleCardModel card in AllCards)
            {
                if (Utils_Card.CheckCardHasUpgrad(card.Card))
                {
                    AllUpgradeCards.Add(new BattleCardModel(CardDictionary.GetParam(card.Card.UpgradeCardID), BattleCardState.MIDDLE, false));
                }
                else
                {
                    AllUpgradeCards.Add(card);
                }
            }

            // Builds the per-type lists. The type fields start on the unupgraded lists.
            ResetToAll();
            MeleeCards = MeleeUnupgradeCards;
            RangeCards = RangeUnupgradeCards;
            SkillCards = SkillUnupgradeCards;
            CurseCards = CurseUnupgradeCards;

            RectTransform RowTrans = transform.Find("BodyPanel/ScrollView/Viewport/Content/RowPrefab").GetComponent<RectTransform>();
            // Cells are 260 wide with 20 of padding. For example, a width of 1600 gives 1580 / 260
            // = 6.07, truncated to 6. The prefab must be at least 280 wide so that rowMax is at
            // least 1 for the divisions that follow.
            rowMax = (int)((RowTrans.rect.width - 20) / 260);
            // Ceiling division: 45 items with rowMax 6 gives 7 + 1 = 8 rows. ItemCount is still 0
            // here, so the list starts empty until RefreshLoopScrollView sets the count.
            mLoopListView.InitListView(ItemCount / rowMax + (ItemCount % rowMax > 0 ? 1 : 0), OnGetItemByIndex);
            // Turning the first toggle on raises OnValueChange, which fills the first tab.
            toggles[0].isOn = true;

            // A delayed second pass handles the case where the first toggle was already on and
            // raised no change. If that tab is already current, the call does nothing.
            StartCoroutine(Utils_Coroutine.WaitTime(0.1f, delegate { OnValueChange(true); }));
        }
        ViewBase<PlayerStateView>.Instance.Refresh();
        base.Open(OnInit);
    }

    /// <summary>
    /// Applies a filter type. A type above 0 keeps only cards and relics whose Filter equals it,
    /// and any other type restores the full lists. Calling again with the type already applied
    /// returns at once and leaves the search label unchanged.
    /// </summary>
    public void Refresh(int type, string key)
    {
        if (type == currentType)
        {
            return;
        }
        // Updates the localization key of the search button label to match the chosen filter.
        searchButton.transform.Find("Background/Text").GetComponent<LocalizationListener>().Key = key;
        {
            if (type > 0)
            {
                // Filtering always starts again from the full lists, so two filters never stack.
                ResetToAll();
                MeleeUnupgradeCards = MeleeUnupgradeCards.FindAll(delegate (BattleCardModel x) { return CardsFallDictionary.GetParam(x.Card.ID).Filter == type; });
                RangeUnupgradeCards = RangeUnupgradeCards.FindAll(delegate (BattleCardModel x) { return CardsFallDictionary.GetParam(x.Card.ID).Filter == type; });
                SkillUnupgradeCards = SkillUnupgradeCards.FindAll(delegate (BattleCardModel x) { return CardsFallDictionary.GetParam(x.Card.ID).Filter == type; });
                CurseUnupgradeCards = CurseUnupgradeCards.FindAll(delegate (BattleCardModel x) { return CardsFallDictionary.GetParam(x.Card.ID).Filter == type; });

                MeleeUpgradeCards = MeleeUpgradeCards.FindAll(delegate (BattleCardModel x) { return CardsFallDictionary.GetParam(x.Card.ID).Filter == type; });
                RangeUpgradeCards = RangeUpgradeCards.FindAll(delegate (BattleCardModel x) { return CardsFallDictionary.GetParam(x.Card.ID).Filter == type; });
                SkillUpgradeCards = SkillUpgradeCards.FindAll(delegate (BattleCardModel x) { return CardsFallDictionary.GetParam(x.Card.ID).Filter == type; });
                CurseUpgradeCards = CurseUpgradeCards.FindAll(delegate (BattleCardModel x) { return CardsFallDictionary.GetParam(x.Card.ID).Filter == type; });

                // Relics are filtered by their own Filter field rather than through
                // CardsFallDictionary.
                AllRelics = AllRelics.FindAll(delegate (Relics x) { return x.Filter == type; });
            }
            else
            {
                ResetToAll();
            }
        }

        // The type fields still point at the lists that were just replaced, so they are re-pointed
        // according to the upgrade toggle.
        if (upgradeToggle.isOn)
        {
            MeleeCards = MeleeUpgradeCards;
            RangeCards = RangeUpgradeCards;
            SkillCards = SkillUpgradeCards;
            CurseCards = CurseUpgradeCards;
        }
        else
        {
            MeleeCards = MeleeUnupgradeCards;
            RangeCards = RangeUnupgradeCards;
            SkillCards = SkillUnupgradeCards;
            CurseCards = CurseUnupgradeCards;
        }
        // Passing false forces a rebuild even though the tab is unchanged.
        RefreshLoopScrollView(false);

        // Set last, because ResetToAll has already reset currentType to 0.
        currentType = type;
    }

    /// <summary>
    /// 重置所有牌
    /// </summary>
    private void ResetToAll()
    {
        // Builds new lists from the master lists, so later filtering never changes AllCards or
        // AllUpgradeCards. A card whose type is none of the four listed goes into no per-type
        // list.
        MeleeUnupgradeCards = AllCards.FindAll(delegate (BattleCardModel x) { return x.Card.CardType == CardTypeEnum.Melee; });
        RangeUnupgradeCards = AllCards.FindAll(delegate (BattleCardModel x) { return x.Card.CardType == CardTypeEnum.Range; });
        SkillUnupgradeCards = AllCards.FindAll(delegate (BattleCardModel x) { return x.Card.CardType == CardTypeEnum.Skill; });
        CurseUnupgradeCards = AllCards.FindAll(delegate (BattleCardModel x) { return x.Card.CardType == CardTypeEnum.Curse; });

        MeleeUpgradeCards = AllUpgradeCards.FindAll(delegate (BattleCardModel x) { return x.Card.CardType == CardTypeEnum.Melee; });
        RangeUpgradeCards = AllUpgradeCards.FindAll(delegate (BattleCardModel x) { return x.Card.CardType == CardTypeEnum.Range; });
        SkillUpgradeCards = AllUpgradeCards.FindAll(delegate (BattleCardModel x) { return x.Card.CardType == CardTypeEnum.Skill; });
        CurseUpgradeCards = AllUpgradeCards.FindAll(delegate (BattleCardModel x) { return x.Card.CardType == CardTypeEnum.Curse; });

        // Also restores the unfiltered relic list and marks the filter as none.
        AllRelics = RelicsDictionary.GetParamList().FindAll(delegate (Relics x) { return x.ID < 9000 && x.ID > 0; });
        currentType = 0;
    }

    /// <summary>
    /// 点击升级按钮之后显示的卡牌变成已升级的卡牌；
    /// </summary>
    /// <param name="isOn"></param>
    private void OnUpgradeValueChange(bool isOn)
    {
        // Switches the type fields and rewrites the visible cells in place, without rebuilding the
        // loop list. It then re-points showCards for rows built later.
        if (isOn)
        {
            MeleeCards = MeleeUpgradeCards;
            RangeCards = RangeUpgradeCards;
            SkillCards = SkillUpgradeCards;
            CurseCards = CurseUpgradeCards;

            // Each child of the content is expected to carry a CollectionItem. Hidden cells are
            // skipped.
            for (int index = 0; index < contentTrans.childCount; index++)
            {
                CollectionItem item = contentTrans.GetChild(index).GetComponent<CollectionItem>();
                foreach (CardView cv in item.CardItemList)
                {
                    if (!cv.gameObject.activeSelf)
                    {
                        continue;
                    }

                    // Only cells whose shown card has an upgrade are changed, to a fresh model of
                    // the upgrade.
                    if (Utils_Card.CheckCardHasUpgrad(cv.GetBattleCardModel().Card))
                    {
                        BattleCardModel battleCard = new BattleCardModel(CardDictionary.GetParam(
                            cv.GetBattleCardModel().Card.UpgradeCardID), BattleCardState.MIDDLE, false);
                        cv.transform.GetComponent<Image>().raycastTarget = true;
                        cv.RefreshCard(battleCard);
                        cv.GetComponent<TipViewHelper>().Init(GameFlow.Battle, (int)TipObjType.Card, battleCard.Card, null);
                    }
                }
            }

            upgradeToggle.transform.Find("Background/Text").GetComponent<Text>().color = Utils_Color.Black_Text;
        }
        else
        {
            MeleeCards = MeleeUnupgradeCards;
            RangeCards = RangeUnupgradeCards;
            SkillCards = SkillUnupgradeCards;
            CurseCards = CurseUnupgradeCards;

            for (int index = 0; index < contentTrans.childCount; index++)
            {
                CollectionItem item = contentTrans.GetChild(index).GetComponent<CollectionItem>();
                foreach (CardView cv in item.CardItemList)
                {
                    if (!cv.gameObject.activeSelf)
                    {
                        continue;
                    }

                    // Maps the shown card back to its base through the parallel lists. Its index
                    // in AllUpgradeCards, or in AllCards when it is absent there, selects
                    // AllCards[cardIndex]. For example, a cell showing AllUpgradeCards[3] becomes
                    // AllCards[3].
                    int cardIndex = AllUpgradeCards.IndexOf(AllUpgradeCards.Find(delegate (BattleCardModel x)
                    {
                        return x.Card.ID == cv.GetBattleCardModel().Card.ID;
                    }));
                    if (cardIndex == -1)
                    {
                        cardIndex = AllCards.IndexOf(AllCards.Find(delegate (BattleCardModel x)
                        {
                            return x.Card.ID == cv.GetBattleCardModel().Card.ID;
                        }));
                    }
                    // A shown ID in neither list leaves the cell as it is.
                    if (cardIndex != -1)
                    {
                        BattleCardModel battleCard = new BattleCardModel(CardDictionary.GetParam(AllCards[cardIndex].Card.ID),
                            BattleCardState.MIDDLE, false);
                        cv.transform.GetComponent<Image>().raycastTarget = true;
                        cv.RefreshCard(battleCard);
                        cv.GetComponent<TipViewHelper>().Init(GameFlow.Battle, (int)TipObjType.Card, battleCard.Card, null);
                    }
                }
            }
            upgradeToggle.transform.Find("Background/Text").GetComponent<Text>().color = Utils_Color.Yellow_Text;
        }

        // Points showCards at the list for the active tab so rows built later match the toggle.
        // The row count and found count are not recomputed here, and the relic tab leaves
        // showCards unchanged.
        IEnumerable ToggleGroup = TopToggleGroup.ActiveToggles();
        Toggle toggle;
        foreach (var item in ToggleGroup)
        {
            toggle = (Toggle)item;
            if (toggle.isOn)
            {
                switch (toggle.name)
                {
                    case "AllCards":
                        showCards = AllCards;
                        break;
                    case "Melee":
                        showCards = MeleeCards;
                        break;
                    case "Range":
                        showCards = RangeCards;
                        break;
                    case "Skill":
                        showCards = SkillCards;
                        break;
                    case "Curse":
                        showCards = CurseCards;
                        break;
                    case "Relics":
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 切换卡池时，刷新显示的卡牌；
    /// </summary>
    /// <param name="isOn"></param>
    private void OnValueChange(bool isOn)
    {
        // The value passed in is ignored. Passing true means a rebuild happens only when a
        // different tab is on.
        RefreshLoopScrollView(true);
    }

    /// <summary>
    /// 刷新显示的卡牌；
    /// </summary>
    private void RefreshLoopScrollView(bool needToBeDifferent)
    {
        // Only toggles that are on are acted on. With needToBeDifferent false, the current tab is
        // rebuilt anyway.
        IEnumerable ToggleGroup = TopToggleGroup.ActiveToggles();
        Toggle toggle;
        foreach (var item in ToggleGroup)
        {
            toggle = (Toggle)item;
            if (toggle.isOn)
            {
                if (!needToBeDifferent || toggle != currentToggle)
                {
                    currentToggle = toggle;
                    // Resets the mode and count before the switch. A toggle name not listed keeps
                    // the previous showCards in card mode.
                    ShowItemType = 1;
                    FoundItemCount = 0;
                    switch (toggle.name)
                    {
                        case "AllCards":
                            // The AllCards tab reads AllCards directly, so it shows the base list
                            // whatever the filter and upgrade toggle are.
                            showCards = AllCards;
                            break;
                        case "Melee":
                            showCards = MeleeCards;
                            break;
                        case "Range":
                            showCards = RangeCards;
                            break;
                        case "Skill":
                            showCards = SkillCards;
                            break;
                        case "Curse":
                            showCards = CurseCards;
                            break;
                        case "Relics":
                            ShowItemType = 2;
                            break;
                        default:
                            break;
                    }

                    if (ShowItemType == 1)
                    {
                        upgradeToggle.gameObject.SetActive(true);
                        // Counts found cards for a label such as "12/45", where the total includes
                        // unfound cards.
                        ItemCount = showCards.Count;
                        mLoopListView.SetListItemCount(ItemCount / rowMax + (ItemCount % rowMax > 0 ? 1 : 0), true);
                        for (int i = 0; i < ItemCount; i++)
                        {
                            // A card counts as found only if it has a nonzero ID, a fall entry and
                            // an unlock flag of 1. Upgraded IDs are checked under their own key
                            // and under their base card's key.
                            if (showCards[i].Card.ID != 0 &&
                                CardsFallDictionary.GetParam(showCards[i].Card.ID) != null &&
                                (Global.UnlockDatas.GetValue("FoundCard_" + showCards[i].Card.ID) == 1 ||
                                 Global.UnlockDatas.GetValue("FoundCard_" + (showCards[i].Card.ID - 10000)) == 1))
                            {
                                FoundItemCount++;
                            }
                        }
                        CollectionText.text = FoundItemCount + "/" + showCards.Count;
                    }
                    else
                    {
                        // The upgrade toggle is hidden on the relic tab. A relic counts as found
                        // only when its unlock flag is 1.
                        upgradeToggle.gameObject.SetActive(false);
                        ItemCount = AllRelics.Count;
                        mLoopListView.SetListItemCount(ItemCount / rowMax + (ItemCount % rowMax > 0 ? 1 : 0), true);
                        for (int i = 0; i < ItemCount; i++)
                        {
                            if (Global.UnlockDatas.GetValue("FoundRelics_" + AllRelics[i].ID) == 1)
                            {
                                FoundItemCount++;
                            }
                        }
                        CollectionText.text = FoundItemCount + "/" + AllRelics.Count;
                    }
                    // Highlights the current tab in black and turns the previous one back to
                    // yellow. A second call for the same tab leaves it black.
                    toggle.transform.Find("Background/Image").GetComponent<Image>().color = Utils_Color.Black_Text;
                    toggle.transform.Find("Background/Text").GetComponent<Text>().color = Utils_Color.Black_Text;
                    if (lastToggle != null && lastToggle != currentToggle)
                    {
                        lastToggle.transform.Find("Background/Image").GetComponent<Image>().color = Utils_Color.Yellow_Text;
                        lastToggle.transform.Find("Background/Text").GetComponent<Text>().color = Utils_Color.Yellow_Text;
                    }

                    lastToggle = toggle;
                }
            }
        }
    }

    /// <summary>
    /// 查询用单个List填充数的方式，该方法会查询指定的ItemPrefab是否有可以复用的可用的缓存，如果有直接获取，如果没有，则会实例化一个新Item
    /// </summary>
    /// <param name="listView"></param>
    /// <param name="rowIndex">不乘以rowMax的Item索引，通常大于等于0</param>
    /// <returns></returns>
    private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int rowIndex)
    {
        // Row callback from LoopListView2. Cell index maps to the flat item rowIndex * rowMax +
        // index. With rowMax 6, row 2 covers items 12 to 17, and with ItemCount 15 cells 3 to 5
        // are hidden.
        if (rowIndex < 0)
        {
            return null;
        }

        LoopListViewItem2 item = listView.NewListViewItem("RowPrefab");
        CollectionItem itemCtrl = item.GetComponent<CollectionItem>();

        // Pooled rows are initialised once, using the ShowItemType in effect when they were first
        // created.
        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;
            itemCtrl.Init(rowMax, ShowItemType, selectGroup);
        }

        if (ShowItemType == 1)
        {
            for (int index = 0; index < rowMax; index++)
            {
                int realIndex = rowIndex * rowMax + index;
                if (realIndex >= ItemCount)
                {
                    itemCtrl.CardItemList[index].gameObject.SetActive(false);
                    continue;
                }

                itemCtrl.CardItemList[index].gameObject.SetActive(true);
                // A found card shows itself with a battle tip. The same test as the count checks
                // the ID and the ID minus 10000.
                if (Global.UnlockDatas.GetValue("FoundCard_" + showCards[realIndex].Card.ID) == 1 || 
                    Global.UnlockDatas.GetValue("FoundCard_" + (showCards[realIndex].Card.ID - 10000)) == 1)
				{
                    itemCtrl.CardItemList[index].transform.GetComponent<Image>().raycastTarget = true;
                    itemCtrl.CardItemList[index].RefreshCard(showCards[realIndex]);
                    itemCtrl.CardItemList[index].GetComponent<TipViewHelper>().Init(GameFlow.Battle, (int)TipObjType.Card, showCards[realIndex].Card, null);
                }
				else
				{
                    itemCtrl.CardItemList[index].transform.GetComponent<Image>().raycastTarget = false;
                    // An unfound card shows card 0 with raycasts off. Its comparison tip still
                    // carries the real card.
                    itemCtrl.CardItemList[index].RefreshCard(new BattleCardModel(CardDictionary.GetParam(0), BattleCardState.MIDDLE, false));
                    itemCtrl.CardItemList[index].GetComponent<TipViewHelper>().Init(GameFlow.Reward, (int)TipObjType.Comparison, showCards[realIndex].Card, null);
                }
            }
            // In card mode, relic cells in reused rows are hidden.
            if (itemCtrl.RelicsItemList.Count > 0)
            {
                for (int index = 0; index < itemCtrl.RelicsItemList.Count; index++)
                {
                    itemCtrl.RelicsItemList[index].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int index = 0; index < rowMax; index++)
            {
                int realIndex = rowIndex * rowMax + index;
                if (realIndex >= ItemCount)
                {
                    itemCtrl.RelicsItemList[index].gameObject.SetActive(false);
                    continue;
                }
                itemCtrl.RelicsItemList[index].gameObject.SetActive(true);
                if (Global.UnlockDatas.GetValue("FoundRelics_" + AllRelics[realIndex].ID) == 1)
                {
                    itemCtrl.RelicsItemList[index].transform.GetComponent<Image>().raycastTarget = true;
                    itemCtrl.RelicsItemList[index].SetRelices(AllRelics[realIndex]);
                    itemCtrl.RelicsItemList[index].GetComponent<TipViewHelper>().Init(GameFlow.Battle, (int)TipObjType.Relics, null, AllRelics[realIndex]);
                }
				else
				{
                    itemCtrl.RelicsItemList[index].transform.GetComponent<Image>().raycastTarget = false;
                    // An unfound relic shows relic 0, and its tip also receives relic 0.
                    itemCtrl.RelicsItemList[index].SetRelices(RelicsDictionary.GetParam(0));
                    itemCtrl.RelicsItemList[index].GetComponent<TipViewHelper>().Init(GameFlow.Reward, (int)TipObjType.Comparison, null, RelicsDictionary.GetParam(0));
                }
            }
            // In relic mode, card cells in reused rows are hidden.
            if (itemCtrl.CardItemList.Count > 0)
            {
                for (int index = 0; index < itemCtrl.CardItemList.Count; index++)
                {
                    itemCtrl.CardItemList[index].gameObject.SetActive(false);
                }
            }
        }
        return item;
    }

    /// <summary>
    /// 能看的CardViewItem中有一个被点击选中时；
    /// </summary>
    /// <param name="state"></param>
    /// <param name="go"></param>
    private void OnSelectElenent(bool state,GameObject go)
    {
        // When a selected cell lies outside the scroll view, the content is scrolled to bring its
        // row into view and the cell is sent ShowTipDetail. Deselection is passed to TipView.
        if (state)
        {
            RectTransform toolPotisionItem = go.GetComponent<RectTransform>();
            // This local shadows the field. It is the scroll view rect, while this.contentTrans
            // below is the scrolled content.
            RectTransform contentTrans = transform.Find("BodyPanel/ScrollView").GetComponent<RectTransform>();
            if (!Utils_Transform.IsFallInContent(toolPotisionItem, contentTrans, Vector2.zero))
            {
                if (Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), toolPotisionItem).y > 0)
                {
                    // Above the canvas centre, the negated local y of the cell's parent row moves
                    // that row to the top of the view.
                    this.contentTrans.anchoredPosition = new Vector3(this.contentTrans.anchoredPosition.x, -toolPotisionItem.parent.localPosition.y);
                }
                else
                {
                    // Below the centre, the row is placed by the viewport height with a fixed
                    // offset of 370.
                    this.contentTrans.anchoredPosition = new Vector3(this.contentTrans.anchoredPosition.x, -contentTrans.rect.height + 370 - toolPotisionItem.parent.localPosition.y);
                }

                // ShowTipDetail is sent only in this branch, where the cell had to be scrolled
                // into view.
                go.SendMessage("ShowTipDetail");
            }
        }
        else
        {
            TipView.OnUnselectElement(state, go);
        }
    }

    public override void Doback()
    {
        // Closes the view before the base back handling runs.
        this.Close();
        base.Doback();
    }
}
