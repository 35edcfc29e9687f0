/*
 * Browses a list of cards and can optionally confirm a selection. ShowCards opens the view, reuses
 * or adds a SelectGroup, and wires Close with an optional caller close event that runs first. When
 * a confirm callback is given, it also wires a Confirm button that stays disabled until the group
 * reports enough selections. Card views come from the PrefabManager card pool, are tracked in
 * cardBrowseGBs and go back to the pool in ClearBrowse, which both Refresh and Close call. During
 * battle the hero state view is opened together with this view and closed with it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CardBrowseView : ViewBase<CardBrowseView>
{
	public RectTransform contentTrans;

	public List<CardView> cardBrowseGBs;

	public Button CloseButton;

	public Button ConfirmButton;

	private Image background;

	private SelectGroup selectGroup;

	public override void Refresh()
	{
		if (ViewBase<HeroStateView>.isInit)
		{
			ViewBase<HeroStateView>.Instance.HideBottomButton(false);
			HeroStateView.StaticRefresh();
		}
		if (Global.Inbattle)
		{
			ViewBase<HeroStateView>.Instance.Open();
			ViewBase<HeroStateView>.Instance.HideBottomButton(false);
		}
		ClearBrowse();
		cardBrowseGBs = new List<CardView>();
		base.Refresh();
	}

	public override void Close()
	{
		ClearBrowse();
		if (ViewBase<HeroStateView>.isInit)
		{
			ViewBase<HeroStateView>.Instance.HideBottomButton(true);
		}
		if (Global.Inbattle)
		{
			ViewBase<HeroStateView>.Instance.Close();
		}
		base.Close();
	}

	public override void Open(UnityAction OnInit = null)
	{
		// Child lookups and the background sprite are loaded only on the first open.
		if (!ViewBase<CardBrowseView>.isInit)
		{
			CloseButton = base.transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
			ConfirmButton = base.transform.Find("BodyPanel/ConfirmButton").GetComponent<Button>();
			contentTrans = base.transform.Find("BodyPanel/ScrollView/Viewport/Content").GetComponent<RectTransform>();
			background = base.transform.Find("BackgroundImage").GetComponent<Image>();
			background.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
		}
		base.Open(OnInit);
	}

	public void ShowCards(List<BattleCardModel> cardlist, UnityAction<SelectGroup> confirmEvent = null, UnityAction<bool, GameObject> OnSelectElementEvent = null, UnityAction closeEvent = null)
	{
		Open();
		selectGroup = base.gameObject.GetComponent<SelectGroup>();
		if (selectGroup == null)
		{
			selectGroup = base.gameObject.AddComponent<SelectGroup>();
		}
		selectGroup.InitComponent(1, 1, OnSelectElenent, OnSelectEnough);
		// All listeners are cleared first, so repeated ShowCards calls do not stack handlers. The
		// caller's closeEvent is added before Close and so runs first.
		CloseButton.onClick.RemoveAllListeners();
		if (closeEvent != null)
		{
			CloseButton.onClick.AddListener(closeEvent);
		}
		CloseButton.onClick.AddListener(Close);
		if (confirmEvent != null)
		{
			ConfirmButton.gameObject.SetActive(true);
			// The button starts disabled, and OnSelectEnough enables it once the group reports
			// enough cards selected.
			ConfirmButton.interactable = false;
			ConfirmButton.onClick.RemoveAllListeners();
			ConfirmButton.onClick.AddListener(delegate
			{
				// The whole group is handed over so the callback can read which cards were
				// selected; the field is read at click time.
				confirmEvent(selectGroup);
			});
		}
		else
		{
			ConfirmButton.gameObject.SetActive(false);
		}
		foreach (BattleCardModel card in cardlist)
		{
			AddCardInBrowse(card);
		}
	}

	private void OnSelectElenent(bool state, GameObject go)
	{
		if (state)
		{
			RectTransform cardRect = go.GetComponent<RectTransform>();
			// When the selected card is not inside the viewport, the content is scrolled. If the
			// card's canvas point is above the origin, anchored y becomes -200 minus the card's
			// local y; otherwise it becomes -505 minus it. For a card at local y -900 below the
			// origin, that gives 395. Only in this case is ShowTipDetail sent.
			if (!Utils_Transform.IsFallInContent(cardRect, contentTrans.parent.GetComponent<RectTransform>(), Vector2.zero))
			{
				if (Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), cardRect).y > 0f)
				{
					contentTrans.anchoredPosition = new Vector3(contentTrans.anchoredPosition.x, -200f - cardRect.localPosition.y);
				}
				else
				{
					contentTrans.anchoredPosition = new Vector3(contentTrans.anchoredPosition.x, -505f - cardRect.localPosition.y);
				}
				go.SendMessage("ShowTipDetail");
			}
		}
		else
		{
			// Deselection is passed to TipView so it can handle the tip for that card.
			TipView.OnUnselectElement(state, go);
		}
	}

	private void AddCardInBrowse(BattleCardModel card)
	{
		CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero, Vector3.one, contentTrans);
		cardBrowseGBs.Add(cardView);
		if (selectGroup != null)
		{
			SelectComponent selectComponent = cardView.gameObject.AddComponent<SelectComponent>();
			selectComponent.OnSelected = cardView.OnSelected;
			// Double-click is turned off for browsed cards.
			selectComponent.canDoubleClick = false;
			selectGroup.AddElement(selectComponent);
		}
		// The tip helper is set up with the CardBrowser flow and the card's data, so tips show for
		// this card.
		cardView.GetComponent<TipViewHelper>().Init(GameFlow.CardBrowser, (int)TipObjType.Card, card.Card);
	}

	public void OnSelectEnough(bool state)
	{
		if (state)
		{
			ConfirmButton.interactable = true;
		}
		else
		{
			ConfirmButton.interactable = false;
		}
	}

	public void ClearBrowse()
	{
		if (cardBrowseGBs != null)
		{
			TipView.HideTip();
			// The list is copied to an array before each view is released to the pool; the list is
			// then emptied so no released view stays tracked.
			CardView[] cardViews = cardBrowseGBs.ToArray();
			foreach (CardView cardView in cardViews)
			{
				SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
			}
			cardBrowseGBs.Clear();
		}
	}

	public override void Doback()
	{
		Close();
		base.Doback();
	}
}
