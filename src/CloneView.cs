/*
 * Lets the player pick a card to clone. Open(cardlist, UseType, Num, targetState, CallBack) stores
 * its arguments and the close callback and then opens the view. First-time setup finds the buttons
 * and content and adds the SelectGroup, and every open reinitialises the group with Num. Refresh
 * clears the old cards, sizes the grid and adds a pooled CardView for each card. Confirming clones
 * the first selected card into the adventure, plays the clone animation, and half a second later
 * either closes (UseType 2) or reopens with AdventureData.Cards.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CloneView : ViewBase<CloneView>
{
	private RectTransform contentTrans;

	private List<CardView> cardBrowseGBs;

	private List<BattleCardModel> cardlist;

	private SelectGroup selectGroup;

	private int Num = 1;

	private int UseType = 1;

	private Button CloseButton;

	private Button ConfirmButton;

	private BattleCardState targetState;

	public void Open(List<BattleCardModel> cardlist, int UseType = 1, int Num = 1, BattleCardState targetState = BattleCardState.DECK, UnityAction CallBack = null)
	{
		this.Num = Num;
		this.cardlist = cardlist;
		this.UseType = UseType;
		this.targetState = targetState;
		// OnClose is stored so Close can invoke it, and CloneCard passes it along when it reopens
		// the view.
		OnClose = CallBack;
		Open();
	}

	public override void Open(UnityAction OnInit = null)
	{
		if (!ViewBase<CloneView>.isInit)
		{
			base.transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
			CloseButton = base.transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
			ConfirmButton = base.transform.Find("BodyPanel/ConfirmButton").GetComponent<Button>();
			contentTrans = base.transform.Find("BodyPanel/ScrollView/Viewport/Content").GetComponent<RectTransform>();
			contentTrans.GetComponent<GridLayoutGroup>().enabled = true;
			selectGroup = base.gameObject.GetComponent<SelectGroup>();
			if (selectGroup == null)
			{
				selectGroup = base.gameObject.AddComponent<SelectGroup>();
			}
			CloseButton.onClick.RemoveAllListeners();
			CloseButton.onClick.AddListener(Close);
			// This check happens only during first-time setup, so the close button's visibility
			// follows the UseType of the first open.
			if (UseType == 2)
			{
				CloseButton.gameObject.SetActive(false);
			}
			cardBrowseGBs = new List<CardView>();
			ConfirmButton.onClick.AddListener(OnConfirm);
		}
		// Num is passed as both counts, and AddorRemoveOneElement receives the group's state
		// changes.
		selectGroup.InitComponent(Num, Num, OnSelectElement, AddorRemoveOneElement);
		HeroStateView.StaticRefresh();
		if (ViewBase<HeroStateView>.isInit)
		{
			ViewBase<HeroStateView>.Instance.HideBottomButton(false);
		}
		base.Open(OnInit);
	}

	public override void Refresh()
	{
		ClearBrowse();
		// This flag stays set while the view is in use, and Close resets it to false.
		Global.CannotAutoUnselect = true;
		ConfirmButton.gameObject.SetActive(false);
		int cardCount = cardlist.Count;
		// Cards sit three to a row at 370 units per row, rounding up; 7 cards give (7+2)/3 = 3
		// rows, so 1110 units, and 0 cards give 0.
		int contentHeight = (cardCount + 2) / 3 * 370;
		contentTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, contentHeight);
		foreach (BattleCardModel card in cardlist)
		{
			AddCardInBrowse(card);
		}
		base.Refresh();
	}

	public void OnConfirm()
	{
		// Only the first selected element is cloned, even if Num allows more.
		CloneCard(selectGroup.selectedList[0].GetComponentInChildren<CardView>());
	}

	public void OnSelectElement(bool state, GameObject go)
	{
		if (state)
		{
			RectTransform cardRect = go.GetComponent<RectTransform>();
			// Uses the same scroll rule as the card browser, measured against
			// BodyPanel/ScrollView.
			if (!Utils_Transform.IsFallInContent(cardRect, base.transform.Find("BodyPanel/ScrollView").GetComponent<RectTransform>(), Vector2.zero))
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
			TipView.OnUnselectElement(state, go);
		}
	}

	public void AddorRemoveOneElement(bool state)
	{
		if (state)
		{
			TextControl confirmText = ConfirmButton.GetComponent<TextControl>();
			// Each time the button is shown, it is restyled with the Button_02 sprite, localized
			// confirm text in black, and a cleared, fully transparent icon.
			ConfirmButton.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Button_02");
			confirmText.SetText(LocalizationManager.GetParam("UI_Text_Confirm"), Utils_Color.Black_Text);
			Image confirmIcon = ConfirmButton.transform.Find("Icon").GetComponent<Image>();
			confirmIcon.sprite = null;
			confirmIcon.color = Utils_Color.Empty;
			ConfirmButton.gameObject.SetActive(true);
		}
		else
		{
			ConfirmButton.gameObject.SetActive(false);
		}
	}

	private void AddCardInBrowse(BattleCardModel card)
	{
		CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero, Vector3.one, contentTrans);
		cardBrowseGBs.Add(cardView);
		// This flag is set for every card added, and only OnDestroy clears it.
		Global.raycastUI = true;
		if (selectGroup != null)
		{
			SelectComponent selectComponent = cardView.gameObject.AddComponent<SelectComponent>();
			selectComponent.OnSelected = cardView.OnSelected;
			selectGroup.AddElement(selectComponent);
		}
		cardView.GetComponent<TipViewHelper>().Init(GameFlow.CardBrowser, (int)TipObjType.Card, card.Card);
	}

	private void CloneCard(CardView selectCard)
	{
		BattleCardModel battleCardModel = selectCard.GetBattleCardModel();
		Global.AdventureData.AddData("CloneCardCount");
		ConfirmButton.gameObject.SetActive(false);
		SingletonComponent<AdventureControl>.Instance.AddCard(battleCardModel);
		// The card list is read after AddCard and becomes the list shown when the view reopens.
		List<BattleCardModel> cardlist_clone = AdventureData.Cards;
		// The selected card is dropped from tracking before the animation gets it, so the later
		// ClearBrowse does not return it to the pool.
		cardBrowseGBs.Remove(selectCard);
		ViewBase<CommonAnimatorView>.Instance.CloneCard(selectCard, delegate
		{
			StartCoroutine(Utils_Coroutine.WaitTime(0.5f, delegate
			{
				if (UseType == 2)
				{
					ClearBrowse();
					Close();
				}
				else
				{
					ClearBrowse();
					// The same UseType, Num, targetState and OnClose are passed on, so the
					// callback and settings carry through each reopen.
					Open(cardlist_clone, UseType, Num, targetState, OnClose);
				}
			}));
		});
	}

	public void ClearBrowse()
	{
		if (cardBrowseGBs != null)
		{
			TipView.HideTip();
			CardView[] cardViews = cardBrowseGBs.ToArray();
			foreach (CardView cardView in cardViews)
			{
				SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
			}
			cardBrowseGBs.Clear();
		}
		// Removes any children still left under the content after the pooled views are released.
		Utils_Transform.DeleteAllChild(contentTrans);
	}

	public override void OnDestroy()
	{
		Global.raycastUI = false;
		ClearBrowse();
		base.OnDestroy();
	}

	public override void Close()
	{
		// The auto-unselect lock is lifted and the hero bottom buttons come back before the
		// caller's callback runs.
		Global.CannotAutoUnselect = false;
		if (ViewBase<HeroStateView>.isInit)
		{
			ViewBase<HeroStateView>.Instance.HideBottomButton(true);
		}
		if (OnClose != null)
		{
			OnClose();
		}
		base.Close();
	}
}
