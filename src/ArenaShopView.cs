/*
 * Runs an arena shop screen with five slots: two cards followed by three relics. Each slot's item
 * is held as an integer code in allItemsCode (card ID plus 100000, relic ID plus 200000), and the
 * ItemView at the same index in allItems shows it. On the first Open, the codes are restored from
 * adventure save keys, or a fresh stock is drawn; RefreshItem then builds the views and
 * RefreshOneItem fills each one with a price and a buy callback. Buying charges coins and redraws
 * only that slot, while a paid refresh redraws every slot and doubles its cost. Close writes the
 * codes back to the save; Hide only deactivates the screen, so a later Open reuses the built
 * views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ArenaShopView : ViewBase<ArenaShopView>
{
    #region Button
    private Button MapButton;
    private Button LeaveButton;
    private Button SellRelicsButton;

    private Button RefreshButton;
    private Text RefreshText;
    private Image RefreshImage;
    #endregion Button

    /// <summary>
    /// Cost of the next paid refresh; RefreshItemByCoin doubles it after each success (10, 20, 40,
    /// ...), and nothing in this class resets it.
    /// </summary>
    private int refreshButtonPrice = 10;
    /// <summary>
    /// Two card slots plus three relic slots make five, matching the list capacity of 5 and the
    /// save keys ArenaShopItem_0 to ArenaShopItem_4.
    /// </summary>
    private int cardNum = 2;
    private int relicsNum = 3;
    /// <summary>
    /// Views in slot order, cards first; an ItemView's index here is the index of its code in
    /// allItemsCode.
    /// </summary>
    private List<ItemView> allItems = new List<ItemView>(5);
    private List<int> allItemsCode = new List<int>(5);

    /// <summary>
    /// Reward configuration loaded in Open; every card and relic draw in this class passes it in.
    /// </summary>
    private RewardConfig rc;
    private SelectGroup ItemSelectGroup;

    public override void Open(UnityAction OnInit = null)
    {
        AdventureData.ShowRelics.Clear();
        AdventureData.ShowCards.Clear();
        // The layout, stored stock and listeners are set up only once; after Hide, a second Open
        // just reactivates the existing views.
        if (!isInit)
        {
            this.transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");

            MapButton = transform.Find("BodyPanel/CheckMapButton").GetComponent<Button>();

            LeaveButton = transform.Find("BodyPanel/Leave").GetComponent<Button>();
            LeaveButton.onClick.AddListener(Hide);

            SellRelicsButton = transform.Find("BodyPanel/SellRelics").GetComponent<Button>();

            RefreshButton = transform.Find("BodyPanel/RefreshButton").GetComponent<Button>();
            RefreshImage = RefreshButton.GetComponent<Image>();
            RefreshText = RefreshButton.transform.Find("Text").GetComponent<Text>();
            RefreshButton.gameObject.SetActive(false);
            RefreshButton.onClick.AddListener(RefreshItemByCoin);
            MapButton.gameObject.SetActive(false);

            SellRelicsButton.onClick.RemoveAllListeners();
            SellRelicsButton.onClick.AddListener(OpenSellRelics);
            allItemsCode.Clear();
            rc = RewardConfigDictionary.GetParam(2000);
            //当前商店从存档中读取，如果存档中的遗物是当前角色已有的，则刷新该位置为另一个遗物
            for (int i = 0; i < allItemsCode.Capacity; i++)
            {
                int itemCode = Global.AdventureData.GetValue("ArenaShopItem_" + i);
                if (itemCode != 0)
                {
                    // Integer division by 100000 recovers the kind: code 100037 gives 1, a card
                    // with ID 37; code 200012 gives 2, a relic with ID 12.
                    if ((int)(itemCode / 100000) == 1)
                    {
                        AdventureData.ShowCards.Add(CardsFallDictionary.GetParam(itemCode - 100000));

                    }
                    else if ((int)(itemCode / 100000) == 2)
                    {
                        AdventureData.ShowRelics.Add(RelicsDictionary.GetParam(itemCode - 200000));
                    }
                    allItemsCode.Add(itemCode);
                }
            }
            if (allItemsCode.Count > 0)
            {
                for (int i = 0; i < allItemsCode.Count; i++)
                {
                    // A saved relic the hero already owns is redrawn in place through the
                    // no-repeat draw, keeping its slot index.
                    if ((int)(allItemsCode[i] / 100000) == 2 && AdventureData.Relics.Contains(RelicsDictionary.GetParam(allItemsCode[i] - 200000)))
                    {
                        int category = Utils_Reward.MathfRelicsReward(rc);
                        Relics relics = Utils_Reward.GetRelicsNoRepeat(category, rc, (int)CardGetWay.GetByShop);
                        allItemsCode[i] = relics.ID + 200000;
                    }
                }
            }

            // With nothing saved, a full new stock is drawn before the views are built.
            if (allItemsCode.Count == 0)
            {
                RefreshAllItemsCode();
            }
            // With yieldTime 0 and no animation, this coroutine runs to completion within
            // StartCoroutine, so ItemSelectGroup exists before Refresh below calls UnselectAll on
            // it.
            StartCoroutine(RefreshItem(false, 0));
        }
        else
        {
            this.gameObject.SetActive(true);
        }

        TutorialOnInit(); //tutorial

        base.Open(OnInit);
        Refresh();
    }

    /// <summary>
    /// 刷新出售卡牌和遗物计算，从卡牌和遗物库中抽
    /// </summary>
    private void RefreshAllItemsCode()
    {
        AdventureData.ShowingCards.Clear();
        AdventureData.ShowingRelics.Clear();
        allItemsCode.Clear();

        for (int i = 0; i < cardNum; i++)
        {
            int category = Utils_Reward.MathfCardReward(rc);
            Card card = Utils_Reward.GetRewardCard(category, rc, (int)CardGetWay.GetByShop);
            int cardKey = card.ID + 100000;
            allItemsCode.Add(cardKey);
        }

        for (int i = 0; i < relicsNum; i++)
        {
            int category = Utils_Reward.MathfRelicsReward(rc);
            Relics relics = Utils_Reward.GetRelicsNoRepeat(category, rc, (int)CardGetWay.GetByShop);
            int relicsKey = relics.ID + 200000;
            allItemsCode.Add(relicsKey);
        }
    }

    /// <summary>
    /// 刷新商店里的出售项目
    /// </summary>
    public IEnumerator RefreshItem(bool animate, float yieldTime)
    {
        // The mask is closed at the end of this coroutine, so it stays up while slots are created
        // one by one with yieldTime delays.
        ViewBase<MaskView>.Instance.Open();
        allItems.Clear();
        ItemSelectGroup = gameObject.AddComponent<SelectGroup>();
        ItemSelectGroup.InitComponent(1, 1, TipView.OnUnselectElement);
        //UI布局更改
        Utils_Transform.DeleteAllChild(this.transform.Find("BodyPanel/ItemSets"));
        CardView[] cardViews = transform.GetComponentsInChildren<CardView>();
        foreach (CardView cv in cardViews)
        {
            // Card views left over from an earlier build are returned to the pool rather than left
            // in the hierarchy.
            SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cv.gameObject);
        }
        for (int i = 0; i < cardNum; i++)
        {
            // Card slots sit at x = -680 and -420, spaced by 260; relic slots continue at -100,
            // 160 and 420.
            Transform trans = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/ItemView"
                , new Vector3(-680 + 260 * i, 0, 0), Vector3.one, transform.Find("BodyPanel/ItemSets")).transform;
            ItemView iv = trans.gameObject.AddComponent<ItemView>();

            allItems.Add(iv);
            // allItems.IndexOf(iv) equals the loop position here, so this card slot reads codes 0
            // and 1.
            StartCoroutine(RefreshOneItem(allItemsCode[allItems.IndexOf(iv)], iv, animate, false));
            if (yieldTime > 0)
            {
                yield return new WaitForSeconds(yieldTime);
            }
        }

        for (int i = 0; i < relicsNum; i++)
        {
            Transform trans = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/ItemView"
                , new Vector3(-100 + 260 * i, 0, 0), Vector3.one, transform.Find("BodyPanel/ItemSets")).transform;
            ItemView iv = trans.gameObject.AddComponent<ItemView>();

            allItems.Add(iv);
            // Relic slots come after the cards, so their IndexOf values are 2, 3 and 4.
            StartCoroutine(RefreshOneItem(allItemsCode[allItems.IndexOf(iv)], iv, animate, false));
            if (yieldTime > 0)
            {
                yield return new WaitForSeconds(yieldTime);
            }
        }

        Refresh();
        ViewBase<MaskView>.Instance.Close();
    }

    /// <summary>
    /// 刷新出售卡牌和遗物，消耗金币
    /// </summary>
    private void RefreshItemByCoin()
    {
        // Nothing changes unless UseCoin succeeds; the price doubles before Refresh so the button
        // already shows the next cost.
        if (SingletonComponent<AdventureControl>.Instance.UseCoin(refreshButtonPrice))
        {
            refreshButtonPrice *= 2;
            RefreshAllItemsCode();
            Refresh();
            // Passing true with a 0.2 s delay makes the slots appear one after another with the
            // turn animation.
            StartCoroutine(RefreshItem(true, 0.2f));
        }
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    public override void Refresh()
    {
        ViewBase<HeroStateView>.Instance.ShowHeroState("UI_Text_Shop");
        foreach (ItemView iv in allItems)
        {
            iv.Refresh();
        }

        RefreshText.text = refreshButtonPrice.ToString();
        // The button looks enabled (Button_01, black text) only when the current refresh price is
        // affordable; otherwise it shows Button_03 with red text.
        if (SingletonComponent<AdventureControl>.Instance.CheckCoin(refreshButtonPrice))
        {
            RefreshImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(string.Empty, "Button_01");
            RefreshText.color = Utils_Color.Black_Text;
        }
        else
        {
            RefreshImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(string.Empty, "Button_03");
            RefreshText.color = Utils_Color.Red_Text;
        }
        RefreshButton.gameObject.SetActive(true);
        ItemSelectGroup.UnselectAll();
        base.Refresh();
    }

    /// <summary>
    /// 刷新每一个商品
    /// </summary>
    private IEnumerator RefreshOneItem(int itemCode, ItemView itemView, bool animate, bool mask)
    {
        // Price is scaled by the shop discount value and then truncated by integer division: base
        // 75 at 80 gives 75 * 80 / 100 = 60.
        if ((int)(itemCode / 100000) == 1)
        {
            int cardCode = itemCode - 100000;
            var card = CardDictionary.GetNewParam(cardCode);
            int price = CardsFallDictionary.GetParam(card.ID).Price;
            price = price * AdventureData.Event_ShopDiscountsImprove / 100;
            CardView cv = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(
                new BattleCardModel(card, BattleCardState.DECK, true), new Vector3(0, 0, 0), Vector3.one, itemView.transform);
            cv.GetComponent<TipViewHelper>().Init(GameFlow.Shop, (int)TipObjType.Card, card, null);
            // The lambda captures this slot's price and views, so a later purchase charges the
            // price that was shown.
            itemView.SetItem(cv.transform, price, ItemSelectGroup, () => BuyCard(price, itemView, cv));
        }
        else if ((int)(itemCode / 100000) == 2)
        {
            int relicsCode = itemCode - 200000;
            Relics relices = RelicsDictionary.GetParam(relicsCode);
            int price = relices.Buy;
            price = price * AdventureData.Event_ShopDiscountsImprove / 100;
            RelicsView rv = SingletonComponent<PrefabManager>.Instance.GetItemSetRelics(new Vector3(0, 0, 0), Vector3.one, itemView.transform).AddComponent<RelicsView>();
            rv.SetRelices(relices);
            rv.GetComponent<TipViewHelper>().Init(GameFlow.Shop, (int)TipObjType.Relics, null, relices);
            itemView.SetItem(rv.transform, price, ItemSelectGroup, () => BuyRelics(price, itemView, rv));
        }

        if (animate)
        {
            // With mask set, input is blocked for 0.4 s while the turn animation plays; purchase
            // redraws use this, while a full refresh passes false.
            if (mask)
            {
                ViewBase<MaskView>.Instance.Open();
                itemView.transform.Find("ItemSlot/CommonAnimator").GetComponent<Animator>().SetTrigger("Turn");

                yield return new WaitForSeconds(0.4f);
                ViewBase<MaskView>.Instance.Close();
            }
            else
            {
                itemView.transform.Find("ItemSlot/CommonAnimator").GetComponent<Animator>().SetTrigger("Turn");
            }
        }
    }

    /// <summary>
    /// 刷新出售卡牌
    /// </summary>
    private void RefreshOneCard(ItemView itemView, bool animate, bool mask)
    {
        int category;
        category = Utils_Reward.MathfCardReward(rc);
        Card card = Utils_Reward.GetRewardCard(category, rc, (int)CardGetWay.GetByShop);
        // The new card replaces this slot's code, so Close saves the redrawn item and not the one
        // that was sold.
        allItemsCode[allItems.IndexOf(itemView)] = card.ID + 100000;
        StartCoroutine(RefreshOneItem(allItemsCode[allItems.IndexOf(itemView)], itemView, animate, mask));
    }

    /// <summary>
    /// 刷新出售遗物
    /// </summary>
    private void RefreshOneRelic(ItemView itemView, bool animate, bool mask)
    {
        int category;
        category = Utils_Reward.MathfRelicsReward(rc);
        Relics relices = Utils_Reward.GetRelicsNoRepeat(category, rc, (int)CardGetWay.GetByShop);
        allItemsCode[allItems.IndexOf(itemView)] = relices.ID + 200000;
        StartCoroutine(RefreshOneItem(allItemsCode[allItems.IndexOf(itemView)], itemView, animate, mask));
    }

    /// <summary>
    /// 购买卡牌
    /// </summary>
    private void BuyCard(int price, ItemView iv, CardView cv)
    {
        // When the check fails, the selection is left as it is and nothing is bought.
        if (SingletonComponent<AdventureControl>.Instance.CheckCoin(price))
        {
            if (SingletonComponent<AdventureControl>.Instance.UseCoin(price))
            {
                SingletonComponent<AdventureControl>.Instance.AddCard(cv.GetBattleCardModel());
                iv.soldOut = true;
                Refresh();
                iv.RemoveItem();
                // The sold slot is refilled at once with a new card of the same kind, shown with
                // the masked turn animation.
                RefreshOneCard(iv, true, true);
            }
            ItemSelectGroup.UnselectAll();
        }
    }

    /// <summary>
    /// 购买遗物
    /// </summary>
    private void BuyRelics(int price, ItemView iv, RelicsView rv)
    {
        if (SingletonComponent<AdventureControl>.Instance.CheckCoin(price))
        {
            // When the relic limit is reached, the purchase goes through ReplaceRelics and is
            // completed in BuyRelics_Replace through its callback.
            if (AdventureData.Relics.Count < AdventureData.RelicsMax)
            {
                if (SingletonComponent<AdventureControl>.Instance.UseCoin(price))
                {
                    SingletonComponent<AdventureControl>.Instance.AddRelics(rv.Relics);
                    iv.soldOut = true;
                    Refresh();
                    iv.RemoveItem();
                    RefreshOneRelic(iv, true, true);
                }
                ItemSelectGroup.UnselectAll();
            }
            else
            {
                SingletonComponent<AdventureControl>.Instance.ReplaceRelics(rv.Relics
                , () => BuyRelics_Replace(price, iv));
            }
        }
    }

    /// <summary>
    /// 成功替换遗物时，购买遗物
    /// </summary>
    private void BuyRelics_Replace(int price, ItemView iv)
    {
        if (SingletonComponent<AdventureControl>.Instance.UseCoin(price))
        {
            iv.soldOut = true;
            Refresh();
            iv.RemoveItem();
            RefreshOneRelic(iv, true, true);
        }
        ItemSelectGroup.UnselectAll();
    }

    /// <summary>
    /// 新手引导
    /// </summary>
    public void TutorialOnInit()
    {
        // Runs only while both the overall and shop tutorial flags are 0; setting the shop flag to
        // 1 makes it show once.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Shop") == 0)
        {
            // Leave stays hidden until the tutorial's close callback shows it again.
            LeaveButton.gameObject.SetActive(false);
            ViewBase<TutorialView>.Instance.OpenNoMask("Tutorial_Shop", Vector2.zero, () =>
          {
              LeaveButton.gameObject.SetActive(true);
          });
            Global.SingleDatas.SetData("Tutorial_Shop", 1);
        }
    }

    /// <summary>
    /// 打开出售遗物界面
    /// </summary>
    private void OpenSellRelics()
    {
        ItemSelectGroup.UnselectAll();

        TutorialView.AutoClose();

        // Only relics with canRemove equal to 1 are offered for sale, and Refresh is passed so
        // coins and the refresh button update after selling.
        ViewBase<SellRelicsView>.Instance.Open(AdventureData.Relics.FindAll((x) =>
        {
            return x.canRemove == 1;
        }).ToArray(), Refresh);
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public override void Close()
    {
        TipView.HideTip();
        //回收卡牌
        CardView[] gos = transform.GetComponentsInChildren<CardView>();
        foreach (CardView cv in gos)
        {
            SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cv.gameObject);
        }

        //记录当前的所有商品
        for (int i = 0; i < allItemsCode.Count; i++)
        {
            Global.AdventureData.SetData("ArenaShopItem_" + i, allItemsCode[i]);
        }

        OnClose?.Invoke();

        base.Close();
        ViewBase<HeroStateView>.Instance.HideBottomButton(true);
    }

    /// <summary>
    /// Used by the Leave button; it deactivates the screen without saving codes or releasing views,
    /// and refreshes the loot action view.
    /// </summary>
    public void Hide()
    {
        ViewBase<LootActionView>.Instance.Refresh();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 安卓返回界面响应
    /// </summary>
    public override void Doback()
    {
        // On the Android back action, the quit-play message is shown before the base handling
        // runs.
        MessageView.Msg_QuitPlay();
        base.Doback();
    }
}
