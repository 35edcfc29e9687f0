/*
 * Shows a scrollable grid of cards from which the player picks cards to upgrade, remove, move to
 * another deck state, or tag with free ammo, depending on UseType. The public Open overloads store
 * the list, pick count, mode and callback, then call the shared Open. On the first open, that
 * method wires the buttons; on every open, it re-initializes the selection group with Num and both
 * selection handlers. Refresh sizes the grid and builds one card view per model. While something
 * is selected, a confirm button styled for the mode is shown, and OnConfirm applies the mode to
 * each selected card. Shop upgrades and tavern removals charge coins and reopen a rebuilt list;
 * the other modes close the view once they are done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeOrRemoveCardsView : ViewBase<UpgradeOrRemoveCardsView>
{
    /// <summary>
    /// Mode code: 1 is a shop upgrade, 2 a tavern removal, 3 and 21 an upgrade with callback, 4 an
    /// event removal, 5 a move to targetState, and 11 and 12 set free ammo. Any value above 2 hides
    /// the close button.
    /// </summary>
    private int UseType = 1;
    public RectTransform contentTrans;
    /// <summary>
    /// Card views built by AddCardInBrowse. ClearBrowse returns these to the card pool.
    /// </summary>
    public List<CardView> cardBrowseGBs;
    public Button CloseButton;
    public Button ConfirmButton;
    private Button checkOutsideButton;
    private SelectGroup selectGroup;
    private List<BattleCardModel> cardlist;
    /// <summary>
    /// Pick count handed to the selection group on every open. Opens that do not pass it reset it
    /// to 1.
    /// </summary>
    private int Num=1;

    /// <summary>
    /// Only mode 5 reads this; it is the state the selected cards are moved to.
    /// </summary>
    private BattleCardState targetState;

    /// <summary>
    /// Used by modes 3, 4, 5 and 21. Modes 3 and 21 call it without a null check.
    /// </summary>
    private UnityEngine.Events.UnityAction CallBack;

    /// <summary>
    /// Public, so callers can attach it directly. Close runs it each time before the base close.
    /// </summary>
    public UnityEngine.Events.UnityAction CloseCallBack;

    /// <summary>
    /// Only the second Open overload sets this value. Modes 11 and 12 copy it onto the selected
    /// cards.
    /// </summary>
    private int freeAmmo;

    public override void Refresh()
    {
        transform.Find("BackgroundImage").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("backgrounds_images", "Market_bk");
        // Confirm stays hidden until a selection turns it on in AddorRemoveOneElement.
        ConfirmButton.gameObject.SetActive(false);

        int all = cardlist.Count;
        // Cards are laid out three per row, rounded up. For example, 7 cards give (7+2)/3 = 3
        // rows, so the content is 3 × 370 = 1110 units tall; an empty list gives height 0.
        int lines = (all + 2) / 3;
        float h = lines * 370f;

        contentTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(0, h);

        foreach (BattleCardModel battleCardModel in cardlist)
        {
            AddCardInBrowse(battleCardModel);
        }
        base.Refresh();
    }

    public override void Close()
    {
        // Restores the hero-state bottom buttons that Open hid, then runs CloseCallBack before the
        // base close.
        if (HeroStateView.isInit)
        {
            HeroStateView.Instance.HideBottomButton(true);
        }

        if(CloseCallBack!=null)CloseCallBack.Invoke();
        base.Close();
    }

    public void SetText(string str)
    {
        transform.Find("BodyPanel/DesText").GetComponent<LocalizationListener>().Key = str;
    }

    /// <summary>
    /// Use this overload for the deck-state modes. It leaves freeAmmo at whatever value it had
    /// before.
    /// </summary>
    public void Open(List<BattleCardModel> cardlist,int UseType, int Num = 1, BattleCardState targetState = BattleCardState.DECK,UnityEngine.Events.UnityAction CallBack=null)
    {
        this.Num = Num;
        this.cardlist = cardlist;
        this.UseType = UseType;
        this.targetState = targetState;
        this.CallBack = CallBack;
        Open();
    }

    /// <summary>
    /// Use this overload for the free-ammo modes. It leaves targetState at whatever value it had
    /// before.
    /// </summary>
    public void Open(List<BattleCardModel> cardlist, int UseType,int Num,int freeAmmo, UnityEngine.Events.UnityAction CallBack = null)
    {
        this.Num = Num;
        this.cardlist = cardlist;
        this.UseType = UseType;
        this.freeAmmo = freeAmmo;
        this.CallBack = CallBack;
        Open();
    }

    public override void Open(UnityEngine.Events.UnityAction OnInit = null)
    {
        // On first open only: find the widgets, hide the outside-check button, reuse or add a
        // single SelectGroup, and attach the close and confirm listeners. Because of this guard,
        // ConfirmButton gets only one OnConfirm listener.
        if (!isInit)
        {
            CloseButton = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
            ConfirmButton = transform.Find("BodyPanel/ConfirmButton").GetComponent<Button>();
            contentTrans = transform.Find("BodyPanel/ScrollView/Viewport/Content").GetComponent<RectTransform>();

            checkOutsideButton = transform.Find("BodyPanel/CheckOutsideButton").GetComponent<Button>();
            checkOutsideButton.gameObject.SetActive(false);

            contentTrans.GetComponent<GridLayoutGroup>().enabled = true;

            selectGroup = this.gameObject.GetComponent<SelectGroup>();
            if (selectGroup == null)
            {
                selectGroup = this.gameObject.AddComponent<SelectGroup>();
            }

            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(Close);

            cardBrowseGBs = new List<CardView>();
            ConfirmButton.onClick.AddListener(OnConfirm);

        }
        // This runs on every open, so a reopen with a different Num or mode applies its own
        // selection settings.
        selectGroup.InitComponent(Num,Num,OnSelectElenent,AddorRemoveOneElement);

        // Modes above 2 cannot be cancelled with the close button. In battle they show a button
        // for looking outside the view instead.
        if(UseType>2)
        {
            CloseButton.gameObject.SetActive(false);
            if (Global.Inbattle)
            {
                checkOutsideButton.gameObject.SetActive(true);
                checkOutsideButton.onClick.RemoveAllListeners();
                checkOutsideButton.onClick.AddListener(CheckOutSide);
            }
        }
        else
        {
            HeroStateView.StaticRefresh();
        }

        if (HeroStateView.isInit)
        {
            // Hides the hero-state bottom buttons while the view is open; Close shows them again.
            HeroStateView.Instance.HideBottomButton(false);
        }

        base.Open(OnInit);
    }

    /// <summary>
    /// Builds a pooled card view under the content, tracks it for ClearBrowse, and makes it
    /// selectable. Its tip flow follows the mode: upgrade for 1, 3 and 21, removal for 2 and 4, and
    /// plain browsing for all others.
    /// </summary>
    private void AddCardInBrowse(BattleCardModel card)
    {
        CardView cardGB = PrefabManager.Instance.GetCardPrefab(card,Vector3.zero,Vector3.one, contentTrans);

        cardBrowseGBs.Add(cardGB);
        Global.raycastUI = true;
        if(selectGroup!=null)
        {
            SelectComponent selectComponent= cardGB.gameObject.AddComponent<SelectComponent>();
            // This assignment replaces any earlier OnSelected handler with the card view's own
            // handler.
            selectComponent.OnSelected = cardGB.OnSelected;
            selectGroup.AddElement(selectComponent);
        }
        if(UseType==1|| UseType == 3)
        {
            cardGB.GetComponent<TipViewHelper>().Init(GameFlow.UpdateCard, (int)TipObjType.Card, card.Card);
        }
        else if(UseType==2|| UseType == 4)
        {
            cardGB.GetComponent<TipViewHelper>().Init(GameFlow.RemoveCard, (int)TipObjType.Card, card.Card);
        }
        else if(UseType == 21)
        {
            cardGB.GetComponent<TipViewHelper>().Init(GameFlow.UpdateCard, (int)TipObjType.Card, card.Card);
        }
        else
        {
            cardGB.GetComponent<TipViewHelper>().Init(GameFlow.CardBrowser, (int)TipObjType.Card, card.Card);
        }
    }

    /// <summary>
    /// With state true, shows the confirm button styled for the mode; with false, hides it. An
    /// affordable price uses Button_02 with black text, and an unaffordable one uses Button_03 with
    /// red text. Modes other than 1 and 2 show the Confirm text with no price.
    /// </summary>
    public void AddorRemoveOneElement(bool state)
    {
        if (state)
        {
            TextControl textControl = ConfirmButton.GetComponent<TextControl>();
            if (UseType == 1)
            {
                // The shop cost is scaled by a percentage using integer division. For example, a
                // cost of 75 at 90 gives 6750 / 100 = 67 coins, rounded down.
                int price = (ViewBase<ShopView>.Instance.GeUpgradeMoney() * AdventureData.Event_ShopDiscountsImprove) / 100;
                if (AdventureControl.Instance.CheckCoin(price))
                {
                    ConfirmButton.GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("element", "Button_02");
                    textControl.SetText(string.Format("{0}[Icon_Coin]", price), Utils_Color.Black_Text);
                }
                else
                {
                    ConfirmButton.GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("element", "Button_03");
                    textControl.SetText(string.Format("{0}[Icon_Coin]", price), Utils_Color.Red_Text);
                }
            }
            else if (UseType == 2)
            {
                int price = ViewBase<TavernView>.Instance.GeRemoveMoney();
                if (AdventureControl.Instance.CheckCoin(price))
                {
                    ConfirmButton.GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("element", "Button_02");
                    textControl.SetText(string.Format("{0}[Icon_Coin]", price), Utils_Color.Black_Text);
                }
                else
                {
                    ConfirmButton.GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("element", "Button_03");
                    textControl.SetText(string.Format("{0}[Icon_Coin]", price), Utils_Color.Red_Text);
                }
            }
            else
            {
                ConfirmButton.GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("element", "Button_02");
                textControl.SetText(LocalizationManager.GetParam("UI_Text_Confirm"), Utils_Color.Black_Text);
            }

            // The icon shows upgrade art for modes 1, 3 and 21 and cut art for modes 2 and 4. Any
            // other mode blanks it with a null sprite and the Empty color.
            Image Icon = ConfirmButton.transform.Find("Icon").GetComponent<Image>();
            if (UseType == 1 || UseType == 3 || UseType == 21)
            {
                Icon.color = Utils_Color.White;
                Icon.sprite = AssetbundleLoader.Instance.LoadSprite("element", "Icon_UpgradeCard");
            }
            else if (UseType == 2 || UseType == 4)
            {
                Icon.color = Utils_Color.White;
                Icon.sprite = AssetbundleLoader.Instance.LoadSprite("element", "Icon_CutCard");
            }
            else
            {
                Icon.sprite = null;
                Icon.color = Utils_Color.Empty;
            }
            ConfirmButton.gameObject.SetActive(true);
        }
        else
        {
            ConfirmButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Handles selection changes from the selection group. A newly selected card that lies outside
    /// the scroll view is scrolled into view and asked to show its tip detail. Deselection is
    /// handed to TipView.
    /// </summary>
    private void OnSelectElenent(bool state,GameObject go)
    {
        if (state)
        {
            RectTransform CardTrans = go.GetComponent<RectTransform>();

            //判断物体是否在content内
            if (!CardTrans.IsFallInContent(transform.Find("BodyPanel/ScrollView").GetComponent<RectTransform>()))
            {
                // The content offset depends on which side of the canvas the card is on. A
                // positive canvas y uses -200 and any other uses -505, each offset by the card's
                // local y.
                if (Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), CardTrans).y > 0)
                {
                    contentTrans.anchoredPosition = new Vector3(contentTrans.anchoredPosition.x, -200f - CardTrans.localPosition.y, 0f);
                }
                else
                {
                    contentTrans.anchoredPosition = new Vector3(contentTrans.anchoredPosition.x, -505f - CardTrans.localPosition.y, 0f);
                }
                go.SendMessage("ShowTipDetail");
            }
        }
        else
        {
            TipView.OnUnselectElement(state, go);
        }
    }

    /// <summary>
    /// Applies the mode to each selected card in selection order. Modes 5, 11 and 12 close only at
    /// the last index. Mode 5 passes CallBack only with the last card, so it runs once for the
    /// whole batch.
    /// </summary>
    public void OnConfirm()
    {
        BattleCardModel battleCardModel=null;
        for(int i=0;i< selectGroup.selectedList.Count;i++)
        {
            CardView card = selectGroup.selectedList[i].GetComponentInChildren<CardView>();
            battleCardModel = card.GetBattleCardModel();

            switch (UseType)
            {
                case 1:
                    // Coins are charged before the upgrade. If the charge fails, only the
                    // not-enough-coin tip is shown and the card is left unchanged.
                    if (AdventureControl.Instance.UseCoin( (ViewBase<ShopView>.Instance.GeUpgradeMoney() * AdventureData.Event_ShopDiscountsImprove) / 100))
                    {
                        ViewBase<ShopView>.Instance.AddUpgradeCount();
                        Global.AdventureData.AddData("UpgradeCardCount", 1);

                        UpgradeOneCard(card, () =>
                        {
                            // After the animation, the list is rebuilt from adventure cards that
                            // can still be upgraded. The grid is cleared and reopened in mode 1
                            // after a 0.01 s wait.
                            var cardlist = AdventureData.Cards.FindAll(x => Utils_Card.CheckCardHasUpgrad(x.Card));
                            ConfirmButton.gameObject.SetActive(false);
                            ClearBrowse();
                            StartCoroutine(Utils_Coroutine.WaitTime(0.01f, () =>
                            {
                                Open(cardlist, 1);
                            }));
                        });
                    }
                    else
                    {
                        ViewBase<HeroStateView>.Instance.TipNotEnoughCoin();
                    }
                    break;
                case 2:
                    // Tavern removal handles its own coin check and reopening.
                    TavernRemoveCard(card);
                    break;
                case 3:
                    // No coin cost here. The callback runs only after the upgrade animation
                    // finishes, and then the view closes.
                    UpgradeOneCard(card, () =>
                    {
                        CallBack();
                        Close();
                    });
                    break;
                case 4:
                    EventRemoveCard(card);
                    break;
                case 5:
                    //选择单个目标移出卡牌区
                    ViewBase<BattleDeckView>.Instance.ChangeCardDeckState(battleCardModel, null, targetState, i == selectGroup.selectedList.Count - 1 ? CallBack : null);
                    if (i == selectGroup.selectedList.Count - 1) Close();
                    break;
                case 11:
                    // Mode 11 writes the value to FreeAmmoTem, while mode 12 writes it to
                    // FreeAmmo.
                    battleCardModel.FreeAmmoTem = freeAmmo;
                    if (i == selectGroup.selectedList.Count - 1) Close();
                    break;
                case 12:
                    battleCardModel.FreeAmmo = freeAmmo;
                    if (i == selectGroup.selectedList.Count - 1) Close();
                    break;
                case 21:
                    UpgradeOneCard(card, () =>
                    {
                        CallBack();
                        Close();
                    });
                    break;
            }
        }
    }

    /// <summary>
    /// Replaces the model's Card with a fresh instance of its UpgradeCardID, redraws the view, then
    /// plays the common upgrade animation with callBack. The view is removed from cardBrowseGBs
    /// first, so ClearBrowse will not release it to the pool.
    /// </summary>
    public void UpgradeOneCard(CardView selectCard,UnityEngine.Events.UnityAction callBack)
    {
        cardBrowseGBs.Remove(selectCard);
        BattleCardModel TargetModel = selectCard.GetBattleCardModel();
        Card card = CardDictionary.GetNewParam(TargetModel.Card.UpgradeCardID);
        TargetModel.Card = card;
        selectCard.RefreshCard(TargetModel);

        ViewBase<CommonAnimatorView>.Instance.UpGradeCard(selectCard, callBack);
    }

    /// <summary>
    /// Charges the tavern removal cost first; if the charge fails, only the not-enough-coin tip is
    /// shown. On success, the card is removed from the adventure and the counters are raised. After
    /// the removal animation, the tavern refreshes and this grid reopens in the same mode.
    /// </summary>
    private void TavernRemoveCard(CardView selectCard)
    {
        if (AdventureControl.Instance.UseCoin(ViewBase<TavernView>.Instance.GeRemoveMoney()))
        {
            BattleCardModel TargetModel = selectCard.GetBattleCardModel();

            Global.AdventureData.AddData("RemoveCardCount", 1);

            ConfirmButton.gameObject.SetActive(false);
            AdventureControl.Instance.RemoveCard(TargetModel);

            // Captured right after RemoveCard, so the removed card is already absent. Cards with
            // the "CK_CannotRemove" keyword are also excluded.
            var cardlist_remove = AdventureData.Cards.FindAll(x=> !x.Card.KeyWords.Contains("CK_CannotRemove"));
            ViewBase<TavernView>.Instance.AddRemoveCount();

            cardBrowseGBs.Remove(selectCard);
            ViewBase<CommonAnimatorView>.Instance.RemoveCard(selectCard, () =>
            {
                ViewBase<TavernView>.Instance.Refresh();
                ClearBrowse();
                StartCoroutine(Utils_Coroutine.WaitTime(0.01f, () =>
                {
                    Open(cardlist_remove, UseType);
                }));
            });
        }
        else
        {
            ViewBase<HeroStateView>.Instance.TipNotEnoughCoin();
        }
    }

    /// <summary>
    /// Event removal costs no coins and does not reopen. After the animation it runs the callback,
    /// if any, and closes.
    /// </summary>
    public void EventRemoveCard(CardView selectCard)
    {
        BattleCardModel TargetModel = selectCard.GetBattleCardModel();
        ConfirmButton.gameObject.SetActive(false);
        AdventureControl.Instance.RemoveCard(TargetModel);
        cardBrowseGBs.Remove(selectCard);
        ViewBase<CommonAnimatorView>.Instance.RemoveCard(selectCard, () =>
        {
            if (CallBack != null)
                CallBack();
            Close();
        });
    }

    /// <summary>
    /// Releases the tracked card views to the pool, then deletes any children left under the
    /// content. TipView is hidden only when the tracking list exists.
    /// </summary>
    public void ClearBrowse()
    {
        if (cardBrowseGBs != null)
        {
            TipView.HideTip();
            CardView[] cardviews = cardBrowseGBs.ToArray();
            foreach (CardView card in cardviews)
            {
                PrefabManager.Instance.CardPrefabPool.Release(card.gameObject);
            }
            cardBrowseGBs.Clear();
        }
        contentTrans.DeleteAllChild();

    }

    /// <summary>
    /// Hides this view and the battle end-turn button, then opens the outside-check mask.
    /// </summary>
    private void CheckOutSide()
    {
        gameObject.SetActive(false);
        BattleMainView.Instance.transform.Find("EndTurnButton").gameObject.SetActive(false);
        CheckOutsideMaskView.Instance.Open();
    }

    /// <summary>
    /// Clears the raycastUI flag that AddCardInBrowse set, and releases the card views before the
    /// base teardown.
    /// </summary>
    public override void OnDestroy()
    {
        Global.raycastUI = false;
        ClearBrowse();
        base.OnDestroy();
    }

    /// <summary>
    /// Back closes only the shop and tavern modes. The modes that cannot be cancelled show the
    /// quit-play message instead.
    /// </summary>
    public override void Doback()
    {
        if(UseType == 1 || UseType==2)
        {
            Close();
        }
        else
        {
            MessageView.Msg_QuitPlay();
        }
        base.Doback();
    }
}
