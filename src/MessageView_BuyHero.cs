/*
 * Fills and opens the hero purchase panel for one shop item, then wires its buy button to the
 * matching purchase path. The item and confirm callback are kept in fields so that
 * OnBuyButtonClicked can use them when the gold path is clicked. Child objects are looked up by
 * name on every call, and the buy and cancel buttons are reset each time, because the panel keeps
 * its state between calls.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MessageView_BuyHero : ViewBase<MessageView_BuyHero>
{
	MainShopItemInfo itemInfo;
	UnityAction confirmEvent;
	UnityAction cancelEvent;
	static UnityAction ReturnAction;

    public void BuyHero(MainShopItemInfo itemInfo, UnityAction ConfirmEvent, UnityAction CancelEvent)
    {
        Open();
        this.itemInfo = itemInfo;
        confirmEvent = ConfirmEvent;
        cancelEvent = CancelEvent;

        GameObject panelObject = gameObject;
        // AddListener is called on every open and the panel's listeners are never cleared, so
        // listeners from earlier opens stay on the panel.
        panelObject.GetComponent<Button>().onClick.AddListener(Close);
        panelObject.GetComponent<Image>().rectTransform.sizeDelta = Global.ScreenRealSize;

        Text itemLockCountText = panelObject.transform.Find("Lock/Text").GetComponent<Text>();
        LocalizationListener itemNameText = panelObject.transform.Find("Text").GetComponent<LocalizationListener>();
        LocalizationListener buyText = panelObject.transform.Find("Button_Buy/Text").GetComponent<LocalizationListener>();
        Button buyButton = panelObject.transform.Find("Button_Buy").GetComponent<Button>();
        Button cancelButton = panelObject.transform.Find("Button_Close").GetComponent<Button>();
        Image itemImage = panelObject.transform.Find("ItemImage").GetComponent<Image>();

        itemNameText.Key = itemInfo.Des;
        buyText.Key = itemInfo.Gold.ToString();
        // The hero image is loaded from the shop bundle by ShopBuy_Hero_ plus ItemID, so ItemID 7
        // loads ShopBuy_Hero_7.
        itemImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("shop", "ShopBuy_Hero_" + itemInfo.ItemID);
        itemImage.SetNativeSize();

        cancelButton.onClick.RemoveAllListeners();
        buyButton.onClick.RemoveAllListeners();
        // Re-shows the buy button, which an earlier call for an owned item may have hidden.
        buyButton.gameObject.SetActive(true);
        cancelButton.onClick.AddListener(Close);
        if (CancelEvent != null) cancelButton.onClick.AddListener(CancelEvent);


        GameObject lockObject = panelObject.transform.Find("Lock").gameObject;
        itemLockCountText.text = itemInfo.UnlockRepute.ToString();
        if(itemInfo.UnlockRepute == 0)
        {
            lockObject.gameObject.SetActive(false);
        }

        // An unlock flag of 1 under Shop_ plus the item ID marks the item as owned, and both the
        // lock and the buy button are hidden. Otherwise a repute shortfall shows the nested lock
        // icon, and the buy button then only reports the shortfall. For example, UnlockRepute 50
        // with Repute 30 is locked, and UnlockRepute 0 never is.
        if (Global.UnlockDatas.GetValue("Shop_" + itemInfo.ID) == 1)
        {
            lockObject.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(false);
        }
        else if (Global.Repute < itemInfo.UnlockRepute && itemInfo.UnlockRepute > 0)
        {
            lockObject.transform.Find("Lock").gameObject.SetActive(true);
            buyButton.onClick.AddListener(ViewBase<PlayerStateView>.Instance.NotEnoughRepute);
        }
        else
        {
            lockObject.transform.Find("Lock").gameObject.SetActive(false);
			// Real-money items show the SDK's price string in place of the gold figure; the text
			// is moved and resized and the coin image is hidden. If the price comes back as the
			// no-network key, the button's listeners are cleared and the network prompt is added.
			if(itemInfo.Money>0)
			{
				
                buyText.Key = itemInfo.Gold.ToString();
                buyText.GetComponent<RectTransform>().localPosition = new Vector3(-55, 10, 0);
                buyText.GetComponent<RectTransform>().sizeDelta= new Vector2(200, 116);
                buyButton.transform.Find("Image").gameObject.SetActive(false);
                buyText.Key = SDKHelper.Instance.GetItemPrice(itemInfo);

                if ("UI_Text_NoNetWork" == SDKHelper.Instance.GetItemPrice(itemInfo))
				{
					buyButton.onClick.RemoveAllListeners();
					buyButton.onClick.AddListener(MessageView.ShowCheckNetwork);
					
				}
				if (Global.Repute < itemInfo.UnlockRepute && itemInfo.UnlockRepute > 0)
				{
					buyButton.onClick.AddListener(ViewBase<PlayerStateView>.Instance.NotEnoughRepute);
				}
				else
				{
					buyButton.onClick.AddListener(delegate () { SDKHelper.Instance.BuyItemByMoney(itemInfo, ConfirmEvent); });
					buyButton.onClick.AddListener(Close);
				}

			}
			else if (itemInfo.Gold > 0)
            {
                buyText.Key = itemInfo.Gold.ToString();

                if (Global.Repute < itemInfo.UnlockRepute && itemInfo.UnlockRepute > 0)
                {
                    buyButton.onClick.AddListener(ViewBase<PlayerStateView>.Instance.NotEnoughRepute);
                }
                else
                {
                    buyButton.onClick.AddListener(OnBuyButtonClicked);
                  
                }
            }
            else
            {
                // Items with neither a money price nor a gold price are given for free through
                // GameManager.BuyItem.
                buyText.Key = "UI_Text_GetFree";
                buyButton.onClick.AddListener(delegate () { GameManager.BuyItem(itemInfo, ConfirmEvent); });
                buyButton.onClick.AddListener(Close);
            }

        }
    }

    /// <summary>
    /// Gold is checked at click time, not when the panel opened. With too little gold the panel
    /// stays open and the coin shop opens for this item.
    /// </summary>
    void OnBuyButtonClicked()
    {
        if (Global.Gold >= itemInfo.Gold)
        {
            GameManager.BuyItembyGold(itemInfo, confirmEvent); Close();
        }
        else
        {
            ViewBase<CoinShopView>.Instance.Open(itemInfo);
            ViewBase<PlayerStateView>.Instance.NotEnoughGold();
        }
    }

    public override void Doback()
    {
        Close();
        base.Doback();
    }
}
