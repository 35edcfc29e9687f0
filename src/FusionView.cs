/*
 * Shows a scrollable grid of card views built from a list of card models, lets the player select
 * cards, and on confirm removes the first two selected cards from the adventure and plays a fusion
 * animation on them. The typed Open overload stores the list, mode, target state and close
 * callback, then the base-style Open looks up UI parts once and hooks the selection callbacks.
 * Refresh rebuilds the grid from the stored list. Mode 1 charges a tavern coin cost and reopens on
 * the adventure's cards afterwards; mode 2 is free and closes after the animation. Two marker
 * icons follow the selection and are moved back under BodyPanel by ResetIcons.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class FusionView : ViewBase<FusionView>
{
	RectTransform contentTrans;

	List<CardView> cardBrowseGBs;
	List<BattleCardModel> cardlist;

	SelectGroup selectGroup;

	Button CloseButton;
	Button ConfirmButton;

	BattleCardState targetState;

	Transform icon1;
	Transform icon2;

	int UseType = 1;

	public override void Refresh()
	{
		ClearBrowse();
		// Set for as long as the view is open and cleared again in Close.
		Global.CannotAutoUnselect = true;

		ConfirmButton.gameObject.SetActive(false);
		int count = cardlist.Count;
		// Height for rows of three cards, 370 units per row, rounded up: 7 cards give (7+2)/3 = 3
		// rows, so 1110; an empty list gives 0.
		int bodyheight = ((count + 2) / 3) * 370;
		contentTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(0, bodyheight);

		foreach (var item in cardlist)
		{
			AddCardInBrowse(item);
		}
		base.Refresh();
	}

	public override void Close()
	{
		ResetIcons();
		Global.CannotAutoUnselect = false;

		if (HeroStateView.isInit) HeroStateView.Instance.HideBottomButton(true);
		if (OnClose != null) OnClose();
		base.Close();
	}

	/// <summary>
	/// Mode 1 uses the tavern cost and keeps the close button; mode 2 confirms for free.
	/// targetState is only stored and handed back when the tavern path reopens the view.
	/// </summary>
	public void Open(List<BattleCardModel> cardlist, int UseType, BattleCardState targetState = BattleCardState.DECK, UnityAction CallBack = null)
	{
		this.cardlist = cardlist;
		this.UseType = UseType;
		this.targetState = targetState;
		this.OnClose = CallBack;
		Open();
	}

	public override void Open(UnityAction OnInit = null)
	{
		// One-time lookup and wiring, so the confirm listener is added once even if the view is
		// opened many times.
		if (!isInit)
		{
			icon1 = transform.Find("BodyPanel/icon1");
			icon2 = transform.Find("BodyPanel/icon2");
			ResetIcons();

			transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
			CloseButton = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
			ConfirmButton = transform.Find("BodyPanel/ConfirmButton").GetComponent<Button>();

			contentTrans = transform.Find("BodyPanel/ScrollView/Viewport/Content").GetComponent<RectTransform>();

			contentTrans.GetComponent<GridLayoutGroup>().enabled = true;
			selectGroup = gameObject.GetComponent<SelectGroup>();
			if (selectGroup == null) selectGroup = gameObject.AddComponent<SelectGroup>();

			CloseButton.onClick.RemoveAllListeners();
			CloseButton.onClick.AddListener(Close);
			cardBrowseGBs = new List<CardView>();

			ConfirmButton.onClick.AddListener(OnConfirm);
		}

		// Re-initialised on every open so the selection callbacks point at this view's handlers.
		selectGroup.InitComponent(false, 2, 2, OnSelectElenent, AddorRemoveOneElement);

		// In modes other than 1 the close button is hidden.
		if (UseType == 1) { HeroStateView.StaticRefresh(); CloseButton.gameObject.SetActive(true); }
		else CloseButton.gameObject.SetActive(false);

		if (HeroStateView.isInit) HeroStateView.Instance.HideBottomButton(false);

		base.Open(OnInit);
	}

	void AddCardInBrowse(BattleCardModel card)
	{
		// Pooled card instance parented to the grid; it goes back to the pool in ClearBrowse.
		CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero, Vector3.one, contentTrans);
		cardBrowseGBs.Add(cardView);
		Global.raycastUI = true;
		if (selectGroup != null)
		{
			// Each card gets its own SelectComponent registered with the group, and the card
			// view's own OnSelected is forwarded to it.
			SelectComponent sc = cardView.gameObject.AddComponent<SelectComponent>();
			sc.OnSelected = cardView.OnSelected;
			selectGroup.AddElement(sc);
		}

		if (UseType == 1)
		{
			cardView.GetComponent<TipViewHelper>().Init(GameFlow.CardBrowser, (int)TipObjType.Card, card.Card);
		}
		else
		{
			cardView.GetComponent<TipViewHelper>().Init(GameFlow.CardBrowser, (int)TipObjType.Card, card.Card);
		}
	}

	public void AddorRemoveOneElement(bool state)
	{
		// On true, styles and shows the confirm button. In mode 1 the cost from TavernView decides
		// the look: affordable gives the Button_02 sprite with black text, otherwise Button_03
		// with red text.
		if (state)
		{
			TextControl text = ConfirmButton.GetComponent<TextControl>();
			if (UseType == 1)
			{
				var cost = ViewBase<TavernView>.Instance.GeRemoveMoney();
				if (SingletonComponent<AdventureControl>.Instance.CheckCoin(cost))
				{
					ConfirmButton.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Button_02");
					text.SetText(cost + "[Icon_Coin]", Utils_Color.Black_Text);
				}
				else
				{
					ConfirmButton.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Button_03");
					text.SetText(cost + "[Icon_Coin]", Utils_Color.Red_Text);
				}
			}
			else if (UseType == 2)
			{
				ConfirmButton.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Button_02");
				text.SetText(LocalizationManager.GetParam("UI_Text_Confirm"), Utils_Color.Black_Text);
			}

			// Mode 1 shows the fuse icon next to the cost; mode 2 clears the icon, leaving only
			// the localized confirm label.
			Image icon = ConfirmButton.transform.Find("Icon").GetComponent<Image>();
			if (UseType == 1)
			{
				icon.color = Utils_Color.White;

				icon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Icon_fuse");
			}
			else if (UseType == 2)
			{
				icon.sprite = null;
				icon.color = Utils_Color.Empty;
			}

			ConfirmButton.gameObject.SetActive(true);
		}
		else
		{
			ConfirmButton.gameObject.SetActive(false);
		}
	}

	private void OnSelectElenent(bool state, GameObject go)
	{
		if (state)
		{
			var rect = go.GetComponent<RectTransform>();
			// When the selected card lies outside the scroll view (two parents above the content),
			// the content is scrolled to bring it in: cards above the canvas centre use a -200
			// offset, those below use -505.
			if (!rect.IsFallInContent(contentTrans.parent.parent.GetComponent<RectTransform>()))
			{
				if (Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), rect).y > 0)
				{
					contentTrans.anchoredPosition = new Vector3(contentTrans.anchoredPosition.x, -200 - rect.localPosition.y, 0);
				}
				else
				{
					contentTrans.anchoredPosition = new Vector3(contentTrans.anchoredPosition.x, -505 - rect.localPosition.y, 0);
				}
				go.SendMessage("ShowTipDetail");
			}
		}
		else
		{
			// Deselecting hides the tip for that card.
			TipView.OnUnselectElement(state, go);
		}

		icon1.gameObject.SetActive(false);
		icon2.gameObject.SetActive(false);
		// The first selected card carries icon1 and every later one receives icon2 in turn, so
		// icon2 ends on the last one; both sit 140 units below the card centre.
		for (int i = 0; i < selectGroup.selectedList.Count; i++)
		{
			if (i == 0)
			{
				icon1.transform.SetParent(selectGroup.selectedList[i].gameObject.transform);
				icon1.localScale = Vector3.one;
				icon1.gameObject.SetActive(true);
				icon1.transform.localPosition = new Vector3(0, -140f, 0);
			}
			else
			{
				icon2.transform.SetParent(selectGroup.selectedList[i].gameObject.transform);
				icon2.localScale = Vector3.one;
				icon2.gameObject.SetActive(true);
				icon2.transform.localPosition = new Vector3(0, -140f, 0);
			}

		}
	}

	private void ResetIcons()
	{
		icon1.transform.SetParent(transform.Find("BodyPanel"));
		icon2.transform.SetParent(transform.Find("BodyPanel"));

		icon1.localScale = Vector3.one;
		icon2.localScale = Vector3.one;

		icon1.gameObject.SetActive(false);
		icon2.gameObject.SetActive(false);
	}

	public void OnConfirm()
	{
		// Reads the first two entries of the selection list, so at least two cards must be
		// selected when confirm is pressed.
		switch (UseType)
		{
			case 1:
				TavernFusionCard(selectGroup.selectedList[0].GetComponentInChildren<CardView>(), selectGroup.selectedList[1].GetComponentInChildren<CardView>());
				break;
			case 2:
				EventFusionCard(selectGroup.selectedList[0].GetComponentInChildren<CardView>(), selectGroup.selectedList[1].GetComponentInChildren<CardView>());
				break;
			default:
				break;
		}
	}

	void TavernFusionCard(CardView selectCard, CardView selectCard2)
	{
		// Nothing is removed unless UseCoin succeeds; on failure only the not-enough-coin tip is
		// shown.
		if (SingletonComponent<AdventureControl>.Instance.UseCoin(ViewBase<TavernView>.Instance.GeRemoveMoney()))
		{
			ResetIcons();
			Global.AdventureData.AddData("RemoveCardCount", 1);
			ConfirmButton.gameObject.SetActive(false);
			SingletonComponent<AdventureControl>.Instance.RemoveCard(selectCard.GetBattleCardModel());
			SingletonComponent<AdventureControl>.Instance.RemoveCard(selectCard2.GetBattleCardModel());
			ViewBase<TavernView>.Instance.AddRemoveCount();

			// Taken out of the browse list so the later ClearBrowse does not release them while
			// the animation still uses them.
			cardBrowseGBs.Remove(selectCard);
			cardBrowseGBs.Remove(selectCard2);
			// After the animation the view reopens on the adventure's current cards with the same
			// mode, state and close callback.
			StartCoroutine(CommonAnimatorView.Instance.IE_FusionCard(selectCard, selectCard2, () => { Open(AdventureData.Cards, UseType, targetState, OnClose); }));
		}
		else
		{
			HeroStateView.Instance.TipNotEnoughCoin();
		}
	}

	public void EventFusionCard(CardView selectCard, CardView selectCard2)
	{
		ResetIcons();
		ConfirmButton.gameObject.SetActive(false);
		SingletonComponent<AdventureControl>.Instance.RemoveCard(selectCard.GetBattleCardModel());
		SingletonComponent<AdventureControl>.Instance.RemoveCard(selectCard2.GetBattleCardModel());
		cardBrowseGBs.Remove(selectCard);
		cardBrowseGBs.Remove(selectCard2);
		// Closes when the animation ends instead of reopening.
		StartCoroutine(CommonAnimatorView.Instance.IE_FusionCard(selectCard, selectCard2, Close));
	}

	public void ClearBrowse()
	{
		if (cardBrowseGBs != null)
		{
			TipView.HideTip();
			// Iterates over a copy before clearing the list; any other children left under the
			// content are then deleted.
			var list = cardBrowseGBs.ToArray();
			foreach (var item in list)
			{
				SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(item.gameObject);
			}
			cardBrowseGBs.Clear();
		}
		Utils_Transform.DeleteAllChild(contentTrans);
	}
	public override void OnDestroy()
	{
		// Resets the flag set by AddCardInBrowse.
		Global.raycastUI = false;
		ClearBrowse();
		base.OnDestroy();
	}
}
