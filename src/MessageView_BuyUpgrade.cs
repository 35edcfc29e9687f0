/*
 * Shows a purchase dialog for one shop item and wires its buy button to match whether and how the
 * item can be bought. BuyUpgrade stores the item and the caller's callbacks, finds child objects,
 * fills in name, description and sprite, then opens the view. Refresh reads the stored itemInfo,
 * asks MainShopHelper.CaculateItemBuyStateDetermine for a numeric state and binds one buy handler
 * per state. Both purchase paths pass confirmEvent on to the code that performs the purchase and
 * then close the dialog.
 */
using System.Security.Cryptography;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using LitJson;
using UnityEngine.EventSystems;

public class MessageView_BuyUpgrade : ViewBase<MessageView_BuyUpgrade>
{

	MainShopItemInfo itemInfo;
	UnityAction confirmEvent;
	UnityAction cancelEvent;

	Image itemImage;
	Button buttonBuy;
	LocalizationListener buttonBuyText;
	LocalizationListener titleText;
	LocalizationListener contentText;
	Button closeButton;
	LockView lockView;

	/// <summary>
	/// The setup block runs only while isInit is false; otherwise the call just opens the view with
	/// the state already stored.
	/// </summary>
	public void BuyUpgrade(MainShopItemInfo itemInfo, UnityAction ConfirmEvent, UnityAction CancelEvent)
	{
		if (!isInit)
		{
			this.itemInfo = itemInfo;
			this.confirmEvent = ConfirmEvent;
			this.cancelEvent = CancelEvent;

			// The view's own root Button is also a close target, in addition to Button_Close.
			GetComponent<Button>().onClick.AddListener(Close);

			// Must run before lockView and the text fields are touched below, because they are
			// null until it assigns them.
			FindReferences();
			lockView.Init();
			lockView.Refresh(itemInfo);
			closeButton.onClick.AddListener(Close);
			if (cancelEvent != null)
			{
				// Added after Close, so pressing Button_Close closes the view and then runs
				// CancelEvent.
				closeButton.onClick.AddListener(CancelEvent);
			}
			titleText.Key = itemInfo.Name;
			contentText.Key = itemInfo.Des;

			// The sprite comes from the "shop" asset bundle, looked up by the item's SpriteName.
			itemImage.sprite = AssetbundleLoader.Instance.LoadSprite("shop", itemInfo.SpriteName);
		}
		Open();
	}

	public override void Refresh()
	{
		// Clearing first keeps repeated Refresh calls from stacking handlers; the 403 branch
		// passes Refresh itself back as a callback, so it can run again.
		buttonBuy.onClick.RemoveAllListeners();

		// The gold price is the default label; the 204 branch overwrites it with the platform
		// price.
		buttonBuyText.Key = itemInfo.Gold.ToString();
		switch (MainShopHelper.CaculateItemBuyStateDetermine(itemInfo))
		{
			// No branch in this file turns the button back on after it is hidden here.
			case 500:
				buttonBuy.gameObject.SetActive(false);
				break;
			case 401: //声望不足不能购买
				buttonBuy.onClick.AddListener(MainShopHelper.NotEnoughRepute);
				break;
			case 402: //等级不足不能购买
				buttonBuy.onClick.AddListener(()=>
				{
					MainShopHelper.DetermineFalseTip(lockView.transform, itemInfo);
				});
				break;
			case 403: //金币不足不能购买
				buttonBuy.onClick.AddListener(()=>
				{
					MainShopHelper.NotEnoughGold(itemInfo, Refresh);
				});
				break;
			case 203: //探险币能买
				buttonBuy.onClick.AddListener(BuyItemByGold);
				break;
			case 404:
				buttonBuy.onClick.AddListener(MessageView.ShowCheckNetwork);
				break;
			case 204://能真金白银购买
				// For real-money items the label is moved and resized, and the button's "Image"
				// child is hidden, leaving room for the price string.
				buttonBuyText.GetComponent<RectTransform>().localPosition = new Vector3(-55, 10, 0);
				buttonBuyText.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 116);
				buttonBuy.transform.Find("Image").gameObject.SetActive(false);
				buttonBuyText.Key = SDKHelper.Instance.GetItemPrice(itemInfo);
				buttonBuy.onClick.AddListener(BuyItemByMoney);
				break;
		}
	}

	public void FindReferences()
	{
		lockView = transform.Find("LockView").GetComponent<LockView>();
		titleText = transform.Find("Text_Name").GetComponent<LocalizationListener>();
		contentText = transform.Find("Text").GetComponent<LocalizationListener>();
		buttonBuy = transform.Find("Button_Buy").GetComponent<Button>();
		buttonBuyText = transform.Find("Button_Buy/Text").GetComponent<LocalizationListener>();
		closeButton = transform.Find("Button_Close").GetComponent<Button>();
		itemImage = transform.Find("ItemImage").GetComponent<Image>();
	}

	void BuyItemByMoney()
	{
		// The purchase call receives confirmEvent, and the dialog closes right after handing the
		// purchase off.
		SDKHelper.Instance.BuyItemByMoney(itemInfo, confirmEvent);
		Close();
	}

	void BuyItemByGold()
	{
		GameManager.BuyItembyGold(itemInfo, confirmEvent);
		Close();
	}

	public override void Doback()
	{
		// Closes the dialog before the base back handling runs.
		Close();
		base.Doback();
	}


}
