/*
 * Fills and opens the package purchase panel for one shop item and wires its buy, close and detail
 * buttons. Before wiring, it appends a step that opens the package-get view to the confirm
 * callback. Every purchase path that is handed confirmEvent therefore also shows the package. The
 * money and free paths read the confirmEvent field at click time, and the detail button opens the
 * package reward panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MessageView_BuyPackage : ViewBase<MessageView_BuyPackage>
{
    MainShopItemInfo itemInfo;
    UnityAction confirmEvent;
    UnityAction cancelEvent;
    static UnityAction ReturnAction;

    public void BuyPackage(MainShopItemInfo itemInfo, UnityAction ConfirmEvent, UnityAction CancelEvent, MainShopItemView itemView)
    {
        Open();
        this.itemInfo = itemInfo;
        confirmEvent = ConfirmEvent;
        cancelEvent = CancelEvent;

        GameObject panelObject = gameObject;
        panelObject.GetComponent<Button>().onClick.AddListener(Close);
        panelObject.GetComponent<Image>().rectTransform.sizeDelta = Global.ScreenRealSize;

        Text itemLockCountText = panelObject.transform.Find("Lock/Text").GetComponent<Text>();
        LocalizationListener itemNameText = panelObject.transform.Find("Text").GetComponent<LocalizationListener>();
        LocalizationListener buyText = panelObject.transform.Find("Button_Buy/Text").GetComponent<LocalizationListener>();
        Button buyButton = panelObject.transform.Find("Button_Buy").GetComponent<Button>();
        // Buy listeners are cleared up front so that each call wires the button afresh.
        buyButton.onClick.RemoveAllListeners();
        Button cancelButton = panelObject.transform.Find("Button_Close").GetComponent<Button>();
        Button detalButton = panelObject.transform.Find("Button_Detal").GetComponent<Button>();

        Image itemImage = panelObject.transform.Find("ItemImage").GetComponent<Image>();
        Image itemImageDetal = panelObject.transform.Find("Image_PackageDetal").GetComponent<Image>();

        itemNameText.Key = itemInfo.Des;
        buyText.Key = itemInfo.Gold.ToString();
        itemImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("shop", itemInfo.SpriteName);
        // The detail image uses the item's sprite name plus _Detal from the same shop bundle, so
        // Pack_A pairs with Pack_A_Detal.
        itemImageDetal.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("shop", itemInfo.SpriteName + "_Detal");
        // Combining with += still works when ConfirmEvent is null, and the result is then just the
        // package step. With an itemView, a callback passed to OpenPackage places a tip at the
        // canvas position of the view's AlreadyOwned child, shifted by (150, 140). If that child
        // sits at (400, 200), the tip anchor is (550, 340).
        if (itemView != null)
        {
            confirmEvent += delegate () { ViewBase<PackageGetView>.Instance.OpenPackage(itemInfo, null,()=> {
                Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), itemView.transform.Find("AlreadyOwned"));
                ViewBase<TipView>.Instance.ShowTip(Vector2.zero, 3, pos + new Vector2(150, 140), new Vector2(-150, -70), "UI_Text_EquipUnequip", true);
            }); };
        }
        else
        {
            confirmEvent += delegate () { ViewBase<PackageGetView>.Instance.OpenPackage(itemInfo, null); };
        }

        cancelButton.onClick.AddListener(Close);
        // Shows this package's reward panel without buying.
        detalButton.onClick.AddListener(delegate () { ViewBase<PackageView>.Instance.ShowRewardPanel(itemInfo); });
        if (CancelEvent != null) cancelButton.onClick.AddListener(CancelEvent);

        GameObject lockObject = panelObject.transform.Find("Lock").gameObject;
        // UnlockRepute 0 hides the lock, but the count text is still written.
        if (itemInfo.UnlockRepute == 0)
        {
            lockObject.gameObject.SetActive(false);
        }
        itemLockCountText.text = itemInfo.UnlockRepute.ToString();

        // An owned package (flag 1 under Shop_ plus the ID) hides both the lock and the buy
        // button. A repute shortfall shows the nested lock icon, and the buy button then only
        // reports the shortfall.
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
            // Money packages show the SDK price string instead of the gold figure, with the coin
            // image hidden. A no-network price clears the button and points it at the network
            // prompt.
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
                    buyButton.onClick.AddListener(delegate () { SDKHelper.Instance.BuyItemByMoney(itemInfo, confirmEvent); });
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
                // With no money or gold price the package is free, and it still runs confirmEvent,
                // so the package view opens.
                buyText.Key = "UI_Text_GetFree";
                buyButton.onClick.AddListener(delegate () { GameManager.BuyItem(itemInfo, confirmEvent); });
                buyButton.onClick.AddListener(Close);
            }

        }
    }

    /// <summary>
    /// Gold is checked at click time. A successful gold buy passes the combined confirmEvent and
    /// closes the panel, while a shortfall leaves the panel open and opens the coin shop.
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
