using System.Security.Cryptography;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using LitJson;

/*
    用于通用显示卡牌或者饰品的拾取界面
*/
public class MessageView_ShowCardOrRelics : ViewBase<MessageView_ShowCardOrRelics>
{
	/// <summary>
	/// Localization key shown on the confirm button once the item is selected; set by ShowCard or
	/// ShowRelics.
	/// </summary>
	string NotSelectText = string.Empty;
	Button Button_Skip;
	Button ConfirmButton;

	/// <summary>
	/// Finds the skip and confirm buttons and hides both; ShowCard and ShowRelics use these fields
	/// right after Open, so they rely on this having run.
	/// </summary>
	public override void Refresh()
	{
		Button_Skip = transform.Find("Button_Skip").GetComponent<Button>();
		ConfirmButton = transform.Find("Button").GetComponent<Button>();
		// Fixed position for the confirm button below the shown item.
		ConfirmButton.transform.localPosition = new Vector3(0, -230, 0);
		ConfirmButton.gameObject.SetActive(false);

		Button_Skip.gameObject.SetActive(false);

		base.Refresh();
	}

	/// <summary>
	/// Opens the view, spawns a card view for the card as the only selectable element, and adds the
	/// card to the adventure when confirm is pressed.
	/// </summary>
	public void ShowCard(Card card, string str = "UI_Text_Confirm", bool canSkip = false, UnityAction Onfinish = null)
	{
		Open();
		// Each call adds a SelectGroup, built with both count arguments set to 1, and calls
		// OnselectEnough when its selection changes.
		SelectGroup sg = transform.gameObject.AddComponent<SelectGroup>();
		BattleCardModel bcm = new BattleCardModel(card, BattleCardState.DECK, true, 0);
		CardView cv = PrefabManager.Instance.GetCardPrefab(bcm, new Vector3(0, 0, 0), Vector3.one, transform);

        cv.GetComponent<TipViewHelper>().Init(GameFlow.Shop, (int)TipObjType.Card, card, null);

        sg.InitComponent(1, 1, TipView.OnUnselectElement, OnselectEnough);
		SelectComponent selectComponent = cv.gameObject.AddComponent<SelectComponent>();
		sg.AddElement(selectComponent);
		// Assigning with = replaces any earlier OnSelected handler before ChangeState is appended,
		// so selecting updates both the card's look and the component's state.
		selectComponent.OnSelected = new UnityAction<bool>(cv.OnSelected);
		selectComponent.OnSelected += new UnityAction<bool>(selectComponent.ChangeState);
		NotSelectText = str;
		// Skip is shown only when allowed; it runs Onfinish and closes without adding the card.
		if (canSkip)
		{
			Button_Skip.gameObject.SetActive(true);
			Button_Skip.onClick.RemoveAllListeners();
			Button_Skip.onClick.AddListener(
				() =>
				{
					if (Onfinish != null) Onfinish();
					Close();
				}
			);
		}

		ConfirmButton.onClick.RemoveAllListeners();
		ConfirmButton.gameObject.SetActive(true);
		ConfirmButton.onClick.AddListener(
			() =>
			{
				// The card is added before Onfinish runs, then the view closes.
				AdventureControl.Instance.AddCard(bcm, null);
				if (Onfinish != null) Onfinish();
				Close();
			}
		);
		// Starts in the unselected state, so confirm is disabled until the card is picked.
		OnselectEnough(false);

		// While EventView is initialized, the view is parented under it and its "Image" child is
		// hidden.
		if (EventView.isInit)
		{
			transform.Find("Image").gameObject.SetActive(false);
			transform.parent = EventView.Instance.transform;
		}
	}

	public void ShowRelics(Relics relics, string str = "UI_Text_Confirm", bool canSkip = false, UnityAction Onfinish = null)
	{
		Open();
		// The relic prefab gets a RelicsView holding the relic and a tooltip set up for a relic
		// rather than a card.
		GameObject go = PrefabManager.Instance.GetItemSetRelics(new Vector3(0, 0, 0), Vector3.one, transform);
		go.AddComponent<RelicsView>().SetRelices(relics);
		go.GetComponent<TipViewHelper>().Init(GameFlow.Shop, (int)TipObjType.Relics, null, relics);

		SelectGroup sg = transform.gameObject.AddComponent<SelectGroup>();
		sg.InitComponent(1, 1, TipView.OnUnselectElement, OnselectEnough);

		SelectComponent selectComponent = go.gameObject.AddComponent<SelectComponent>();
		sg.AddElement(selectComponent);

		// Same wiring as for a card: the relic view reacts to selection, then ChangeState updates
		// the component.
		selectComponent.OnSelected = new UnityAction<bool>(go.GetComponent<RelicsView>().OnSelected);

		selectComponent.OnSelected += new UnityAction<bool>(selectComponent.ChangeState);
		NotSelectText = str;
		if (canSkip)
		{
			Button_Skip.gameObject.SetActive(true);
			Button_Skip.onClick.RemoveAllListeners();
			Button_Skip.onClick.AddListener(
				() =>
				{
					if (Onfinish != null) Onfinish();
					Close();
				}
			);
		}

		ConfirmButton.gameObject.SetActive(true);
		ConfirmButton.onClick.RemoveAllListeners();
		ConfirmButton.onClick.AddListener(
			() =>
			{
				// Onfinish is not called here directly; it is passed to AddRelics in both callback
				// positions.
				AdventureControl.Instance.AddRelics(relics, Onfinish, Onfinish);
				Close();
			}
		);
		OnselectEnough(false);

		if (EventView.isInit)
		{
			transform.Find("Image").gameObject.SetActive(false);
			transform.parent = EventView.Instance.transform;
		}
	}

	/// <summary>
	/// With state true the confirm button is enlarged to 1.1, enabled and given a white fill with
	/// black NotSelectText; with false it is normal size, disabled, uses the empty color and shows
	/// "UI_Text_Confirm" in white. With the default str both states show the same key and differ
	/// only in look.
	/// </summary>
	public void OnselectEnough(bool state)
	{
		LocalizationListener confirmLabel = ConfirmButton.transform.Find("Text").GetComponent<LocalizationListener>();
		if (state == true)
		{
			ConfirmButton.transform.localScale = Vector3.one * 1.1f;
			ConfirmButton.enabled = true;
			ConfirmButton.GetComponent<Image>().color = Utils_Color.White;

			confirmLabel.Key = NotSelectText;
			confirmLabel.SetColor(Utils_Color.Black_Text);
		}
		else
		{
			ConfirmButton.transform.localScale = Vector3.one;
			ConfirmButton.enabled = false;
			ConfirmButton.GetComponent<Image>().color = Utils_Color.Empty;

			confirmLabel.Key = "UI_Text_Confirm";
			confirmLabel.SetColor(Utils_Color.White);
		}
	}

	public override void Doback()
	{
		// Backing out sends MessageView.Msg_QuitPlay before the base back handling.
		MessageView.Msg_QuitPlay();
		base.Doback();
	}
}
