/*
 * Fills and opens the skin purchase panel for one shop item and wires its buy button to a money,
 * gold or free purchase path. The cancel callback is stored in a field and run from the Close
 * override, so it fires whenever the panel closes, whether by background, close button, Doback or
 * after a purchase. The item and confirm callback are also kept in fields for the gold path in
 * OnBuyButtonClicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MessageView_BuySkin : ViewBase<MessageView_BuySkin>
{
	MainShopItemInfo itemInfo;
	UnityAction confirmEvent;
	UnityAction cancelEvent;
	UnityAction CancelEvent;
	static UnityAction ReturnAction;

    public void BuySkin(MainShopItemInfo itemInfo, UnityAction ConfirmEvent, UnityAction CancelEvent)
    {
        Open();
        this.itemInfo = itemInfo;
        confirmEvent = ConfirmEvent;
        cancelEvent = CancelEvent;
        this.CancelEvent = CancelEvent;
        GameObject panelObject = gameObject;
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
        // The image comes straight from the item's sprite name in the shop bundle.
        itemImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("shop", itemInfo.SpriteName);
        itemImage.SetNativeSize();
        cancelButton.onClick.AddListener(Close);
        GameObject lockObject = panelObject.transform.Find("Lock").gameObject;

        // A flag of 1 under Shop_ plus the ID means the skin is owned, and both the lock and the
        // buy button are hidden. A repute shortfall writes the required repute into the lock text,
        // and the buy button then only reports the shortfall. For example, UnlockRepute 80 with
        // Repute 60 is locked.
        if (Global.UnlockDatas.GetValue("Shop_" + itemInfo.ID) == 1)
        {
            lockObject.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(false);
        }
        else if (Global.Repute < itemInfo.UnlockRepute && itemInfo.UnlockRepute > 0)
        {
            itemLockCountText.text = itemInfo.UnlockRepute.ToString();
            buyButton.onClick.AddListener(ViewBase<PlayerStateView>.Instance.NotEnoughRepute);
        }
        else
        {
            // Once the skin is unlocked, the whole lock object is hidden, not just a nested icon.
            lockObject.SetActive(false);
            // Money skins show the SDK's price string in place of the gold figure and hide the
            // coin image. When the price is the no-network key, the button's listeners are cleared
            // and the network prompt is added.
            if (itemInfo.Money > 0)
            {
                buyText.Key = itemInfo.Gold.ToString();
                buyText.GetComponent<RectTransform>().localPosition = new Vector3(-55, 10, 0);
                buyText.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 116);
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
                    itemLockCountText.text = itemInfo.UnlockRepute.ToString();
                    buyButton.onClick.AddListener(ViewBase<PlayerStateView>.Instance.NotEnoughRepute);
                }
                else
                {
                    buyButton.onClick.AddListener(OnBuyButtonClicked);
                }
            }
            else
            {
                
                // With neither price set, the skin is given for free through GameManager.BuyItem,
                // passing the caller's confirm callback.
                buyText.Key = "UI_Text_GetFree";
                buyButton.onClick.AddListener(delegate () { GameManager.BuyItem(itemInfo, ConfirmEvent); });
                buyButton.onClick.AddListener(Close);
            }

        }
    }

    void OnBuyButtonClicked()
    {
        // Gold is checked at click time with >=, so 200 gold buys a 200-gold skin. On success the
        // panel closes, which also runs the cancel callback.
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
    public override void Close()
    {
        if (CancelEvent != null)
        {
            CancelEvent();
        }
        base.Close();
    }

    public override void Doback()
    {
        Close();
        base.Doback();
    }
}
