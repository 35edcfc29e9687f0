/*
 * Builds the look and click actions of one main-shop tile from a MainShopItemInfo. RefreshItemView
 * finds the tile's children on every call and picks button sprites. It then takes one of two
 * paths: an offline path for money items that are still locked, where each click asks the player
 * to check the network, or a normal path that branches on Type and on the Shop_<ID> unlock flag.
 * equipAnimationRecord is a one-shot flag: a purchase or an equip toggle sets it, and the next
 * redraw of an owned type 3 or 4 tile plays the badge animation once and clears it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainShopItemView : MonoBehaviour
{
    /// <summary>
    /// Set on each refresh; BuyItem and ChangeEquipState act on the last item shown.
    /// </summary>
    public MainShopItemInfo itemInfo;
    /// <summary>
    /// Optional, and called after a purchase completes, before the tile redraws.
    /// </summary>
    public UnityEngine.Events.UnityAction CallBack;

    Image AlreadyOwned;

    public void RefreshItemView(MainShopItemInfo info)
    {
        var shopItemRoot = this.gameObject;

        itemInfo = info;

        Image ItemBackground = shopItemRoot.GetComponent<Image>();
        Image ItemIcon = shopItemRoot.transform.Find("Image").GetComponent<Image>();

        // A value of 0 selects the no-network path in both checks below.
        int internetRs = Utils_NetWork.CheckNetwork();

        LocalizationListener shopItemText = shopItemRoot.transform.Find("Text").GetComponent<LocalizationListener>();
        Button ItemMoneyButton = shopItemRoot.transform.Find("Button").GetComponent<Button>();
        Button ItemGoldButton = shopItemRoot.transform.Find("Button_Icon").GetComponent<Button>();
        AlreadyOwned = shopItemRoot.transform.Find("AlreadyOwned").GetComponent<Image>();
        // Turned off so the badge animates only when equipAnimationRecord triggers it.
        AlreadyOwned.GetComponent<Animation>().playAutomatically = false;

        Sprite Already = AssetbundleLoader.Instance.LoadSprite("element", "Icon_used");
        Sprite cantEquip = AssetbundleLoader.Instance.LoadSprite("element", "Icon_Cant");

        // Cleared on each redraw so a sprite from an earlier state does not stay when no branch
        // sets one.
        AlreadyOwned.sprite = (null);
        Button ItemMessageButton = shopItemRoot.transform.Find("Button_Message").GetComponent<Button>();
        Button ItemEquipButton = this.transform.Find("Button_Equip").GetComponent<Button>();

        // The gold and message buttons are cleared here. The money, icon and equip buttons are
        // cleared only in the branches that rewire them, so other paths keep their earlier
        // handlers.
        ItemGoldButton.onClick.RemoveAllListeners();
        ItemMessageButton.onClick.RemoveAllListeners();

        // The condition is: offline, sold for money (Money > 0), and Shop_<ID> is 0. Otherwise,
        // promotion items (KeyWork contains MS_Promotion) get sprite 02 and all other items get
        // 05.
        if (internetRs == 0 && itemInfo.Money > 0 && Global.UnlockDatas.GetValue("Shop_" + itemInfo.ID) == 0)
        {
            ItemMoneyButton.GetComponent<Image>().sprite = (AssetbundleLoader.Instance.LoadSprite("element", "Button_angular__NoNetwork"));
            ItemGoldButton.GetComponent<Image>().sprite = (AssetbundleLoader.Instance.LoadSprite("element", "Button_angular_NoNetwork"));
        }
        else if (info.KeyWork.Contains("MS_Promotion"))
        {
            ItemMoneyButton.GetComponent<Image>().sprite = (AssetbundleLoader.Instance.LoadSprite("element", "Button_angular_02"));
            ItemGoldButton.GetComponent<Image>().sprite = (AssetbundleLoader.Instance.LoadSprite("element", "Button_angular_02"));
        }
        else
        {
            ItemMoneyButton.GetComponent<Image>().sprite =
                (AssetbundleLoader.Instance.LoadSprite("element", "Button_angular_05"));

            ItemGoldButton.GetComponent<Image>().sprite =
                (AssetbundleLoader.Instance.LoadSprite("element", "Button_angular_05"));
        }

        // On the offline path, the background and icon load "_NoNetwork" variants; for example,
        // BackgroundSpriteName "Bg_A" loads "Bg_A_NoNetwork". The money button and the icon both
        // go to ShowCheckNetwork, and the SDK price still shows, tinted.
        if (internetRs == 0 && itemInfo.Money > 0 && Global.UnlockDatas.GetValue("Shop_" + itemInfo.ID) == 0)
        {
            Debug.Log(itemInfo.BackgroundSpriteName + "_NoNetwork");
            ItemBackground.sprite =(AssetbundleLoader.Instance.LoadSprite(string.Empty, itemInfo.BackgroundSpriteName + "_NoNetwork"));
            ItemIcon.sprite = (AssetbundleLoader.Instance.LoadSprite(string.Empty, itemInfo.SpriteName + "_NoNetwork"));
            ItemMoneyButton.onClick.RemoveAllListeners();
            ItemMoneyButton.onClick.AddListener(AskThemCheckNetwork);
            ItemIcon.GetComponent<Button>().onClick.RemoveAllListeners();
            ItemIcon.GetComponent<Button>().onClick.AddListener(AskThemCheckNetwork);

            ItemGoldButton.gameObject.SetActive(false);
            AlreadyOwned.gameObject.SetActive(false);

            string NetPrice = SDKHelper.Instance.GetItemPrice(itemInfo);
            Text money = ItemMoneyButton.transform.Find("Text").GetComponent<Text>();
            shopItemText.SetColor(Utils_Color.Green_Btn_NoNetwork);
            money.color = (Utils_Color.Green_Btn_NoNetwork);
            shopItemText.Key = itemInfo.Name;
            money.GetComponent<LocalizationListener>().Key = NetPrice;
        }
        else
        {
            ItemBackground.sprite = (AssetbundleLoader.Instance.LoadSprite(string.Empty, itemInfo.BackgroundSpriteName));
            ItemIcon.sprite = (AssetbundleLoader.Instance.LoadSprite(string.Empty, itemInfo.SpriteName));

            // Type 1 is sold only for money, and both the icon and the money button go through
            // AskThenBuyItem. Types 2 to 4 share one case. Any other Type gets only its background
            // and icon sprites.
            switch (itemInfo.Type)
            {
                case 1:
                 
                
                        string money = SDKHelper.Instance.GetItemPrice(itemInfo);
                        ItemMoneyButton.transform.Find("Text").GetComponent<LocalizationListener>().Key = money;
                        ItemIcon.GetComponent<Button>().onClick.RemoveAllListeners();
                        ItemIcon.GetComponent<Button>().onClick.AddListener(AskThenBuyItem);
                        ItemGoldButton.gameObject.SetActive(false);
                        AlreadyOwned.gameObject.SetActive(false);
                        shopItemText.Key = itemInfo.Name;

                    ItemMoneyButton.onClick.RemoveAllListeners();    
                    ItemMoneyButton.onClick.AddListener(AskThenBuyItem);
                    break;
                case 2:

                case 3:

                case 4:
                    // Only type 4 shows its name, in white; types 2 and 3 hide the name text.
                    if (itemInfo.Type == 4)
                    {
                        shopItemText.Key = itemInfo.Name;
                        shopItemText.SetColor(Utils_Color.White);
                    }
                    else
                    {
                        shopItemText.gameObject.SetActive(false);
                    }

                    // When unlocked, both purchase buttons hide. Type 2 shows the used badge only
                    // if it matches the current skin's HeroID. Type 3 shows the equip button and a
                    // used or can't-equip badge from Shop_Equip_<ID>, where a missing key counts
                    // as 1. Type 4 always shows the badge.
                    if (Global.UnlockDatas.GetValue("Shop_" + itemInfo.ID) == 1)
                    {
                        ItemMessageButton.gameObject.SetActive(true);
                        ItemGoldButton.gameObject.SetActive(false);
                        ItemMoneyButton.gameObject.SetActive(false);


                        if (itemInfo.Type == 2)
                        {
                            AlreadyOwned.gameObject.SetActive(Global.CurrentSelectSkin.HeroID == itemInfo.ItemID);
                            AlreadyOwned.sprite = Already;

                        }
                        else if (itemInfo.Type == 3)
                        {
                            ItemEquipButton.gameObject.SetActive(true);
                            if (PlayerPrefs.GetInt("Shop_Equip_" + itemInfo.ID, 1) == 1)
                            {
                                AlreadyOwned.gameObject.SetActive(true);
                                AlreadyOwned.sprite = Already;

                                if (equipAnimationRecord)
                                {
                                    // Stop before Play restarts the clip from the beginning.
                                    AlreadyOwned.GetComponent<Animation>().Stop();
                                    AlreadyOwned.GetComponent<Animation>().Play();
                                    AlreadyOwned.GetComponent<Animation>().wrapMode = WrapMode.Once;

                                    equipAnimationRecord = false;
                                }
                            }
                            else
                            {
                                AlreadyOwned.gameObject.SetActive(true);
                                AlreadyOwned.sprite = cantEquip;
                                if (equipAnimationRecord)
                                {
                                    AlreadyOwned.GetComponent<Animation>().Stop();
                                    AlreadyOwned.GetComponent<Animation>().Play();
                                    AlreadyOwned.GetComponent<Animation>().wrapMode = WrapMode.Once;
                                    equipAnimationRecord = false;
                                }
                            }
                            ItemMessageButton.gameObject.SetActive(false);

                            ItemEquipButton.onClick.RemoveAllListeners();
                            ItemEquipButton.onClick.AddListener(ChangeEquipState);

                            ItemIcon.GetComponent<Button>().onClick.RemoveAllListeners();
                            // Tapping the icon of an owned item still calls BuyItem.
                            ItemIcon.GetComponent<Button>().onClick.AddListener(BuyItem);


                        }
                     
                        else if (itemInfo.Type == 4)
                        {
                            AlreadyOwned.gameObject.SetActive(true);
                           
                            if (equipAnimationRecord)
                            {
                                AlreadyOwned.GetComponent<Animation>().Play();
                                AlreadyOwned.GetComponent<Animation>().wrapMode = WrapMode.Once;
                                equipAnimationRecord = false;
                            }

                            ItemIcon.GetComponent<Button>().onClick.RemoveAllListeners();
                            ItemIcon.GetComponent<Button>().onClick.AddListener(BuyItem);
                            AlreadyOwned.sprite = Already;
                            ItemMessageButton.gameObject.SetActive(false);
                        }


                    }
                    else
                    {
                        // When locked, Gold > 0 means a coin price, shown on the gold button with
                        // a coin icon. Otherwise the SDK money price goes on the money button.
                        // Both cases wire the icon to BuyItem.
                        if (itemInfo.Gold > 0)
                        {
                            ItemMessageButton.gameObject.SetActive(true);
                            ItemGoldButton.transform.Find("Text").GetComponent<Text>().text = itemInfo.Gold.ToString();
                            ItemGoldButton.transform.Find("Text").GetComponent<Text>().color = (new Color(0.1563f, 0.04688f, 0.0039f));

                            ItemGoldButton.transform.Find("Image").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("element", "GoldCoin_Icon"); ;
                            ItemMoneyButton.gameObject.SetActive(false);
                            AlreadyOwned.gameObject.SetActive(false);
                            ItemIcon.GetComponent<Button>().onClick.RemoveAllListeners();
                            ItemIcon.GetComponent<Button>().onClick.AddListener(BuyItem);

                        }
                        else
                        {
                            ItemMessageButton.gameObject.SetActive(true);

                            string itemPrice = SDKHelper.Instance.GetItemPrice(itemInfo);
                            ItemMoneyButton.transform.Find("Text").GetComponent<LocalizationListener>().Key = itemPrice;
                            ItemGoldButton.gameObject.SetActive(false);
                            AlreadyOwned.gameObject.SetActive(false);
                            ItemIcon.GetComponent<Button>().onClick.RemoveAllListeners();
                            ItemIcon.GetComponent<Button>().onClick.AddListener(BuyItem);

                            ItemMoneyButton.onClick.RemoveAllListeners();
                            ItemMoneyButton.onClick.AddListener(BuyItem);
                        }
                        // Both sub-branches turn the message button on, but this line hides it, so
                        // locked items always end with it hidden.
                        ItemMessageButton.gameObject.SetActive(false);

                        ItemGoldButton.onClick.RemoveAllListeners();
                        ItemGoldButton.onClick.AddListener(BuyItem);
                    }

                    break;
            }
        }
    }

    private void BuyItem()
    {
        // When MessageView runs this callback, the tile fires CallBack, arms the badge animation
        // and redraws with the new unlock state.
        MessageView.BuyItem(itemInfo, () =>
        {
            if (CallBack != null)
            {
                CallBack();
            }

            equipAnimationRecord = true;
            RefreshItemView(itemInfo);
            return;
        }, this);
    }

    private void AskThenBuyItem()
    {
        // With cloud save on, buying goes ahead only when CloudSwitch is set and SyncState equals
        // 3001. Otherwise a localized warning is shown and nothing is bought.
        if (GameManager.Instance.UseCloudSave)
        {
            if (Utils_CloudSave.Instance.CloudSwitch&&Utils_CloudSave.Instance.SyncState==3001)
            {
                BuyItem();

            }
            else
            {
                MessageView.ShowConfirmMessage(LocalizationManager.GetParam("UI_Text_WarmNotSyncToBuy"), 0);
            }
        }
        else
        {
            BuyItem();
        }
    }
    private void AskThemCheckNetwork()
    {
        MessageView.ShowCheckNetwork();
    }

    private void ChangeEquipState()

    {



        // Flips Shop_Equip_<ID> between 1 and 0. A missing key counts as 1, so the first toggle
        // unequips. Then the matching sound plays, the animation is armed and the badge sprite is
        // redrawn.
        if (PlayerPrefs.GetInt("Shop_Equip_" + itemInfo.ID, 1) == 0)
        {
            PlayerPrefs.SetInt("Shop_Equip_" + itemInfo.ID, 1);
            AudioManager.Instance.SoundPlay("BUTTONS/Equip");
        }
        else
        {
            PlayerPrefs.SetInt("Shop_Equip_" + itemInfo.ID, 0);
            AudioManager.Instance.SoundPlay("BUTTONS/Unequip");
        }
        equipAnimationRecord = true;
        RefreshItemView(itemInfo);

    }
    /// <summary>
    /// Type 2 tiles never clear this flag, so it stays set after a type 2 purchase.
    /// </summary>
    private bool equipAnimationRecord=false;
}
