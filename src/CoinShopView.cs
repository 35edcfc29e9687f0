/*
 * Shows a gold-purchase panel for an item the player cannot yet afford. On first open it builds
 * one shop entry for each item of type 1 and writes a note with the gold shortfall. Each entry's
 * callback redraws that note through Refresh. Closing, by the back button or by Doback, runs the
 * caller's optional callback before the base close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinShopView : ViewBase<CoinShopView>
{
    private List<MainShopItemInfo> AllInfo;

    private Button backButton;

    private Image backgroundImage;

    private RectTransform coinsContent;

    private bool isSelect;

    private Text noteText;

    private MainShopItemInfo itemInfo;

    public void Open(MainShopItemInfo item, UnityEngine.Events.UnityAction OnClose = null)
    {
        // Setup runs only on the first Open; later calls keep the item and callback from that
        // first call and only refresh the player state and reopen.
        if (!isInit)
        {
            itemInfo = item;
            this.OnClose = OnClose;
            AllInfo = MainShopItemInfoDictionary.GetParamList();
            backgroundImage = transform.Find("BackgroundImage").GetComponent<Image>();
            backButton = transform.Find("BodyPanel/Button_Back").GetComponent<Button>();
            coinsContent = transform.Find("BodyPanel/CoinsContent").GetComponent<RectTransform>();
            noteText = transform.Find("BodyPanel/Note/Text").GetComponent<Text>();
            backgroundImage.sprite = AssetbundleLoader.Instance.LoadSprite(string.Empty, "Shop_Image");
            CreateItem(coinsContent, AllInfo.FindAll((MainShopItemInfo x) => x.Type == 1));
            backButton.onClick.AddListener(Close);
            // The shortfall is the item price minus current gold; e.g. a price of 500 with 320
            // gold gives +180, while a negative value is shown with its own minus sign.
            int missingGold = item.Gold - Global.Gold;
            string missingGoldText = ((missingGold >= 0) ? ("+" + missingGold) : missingGold.ToString());
            missingGoldText = "<color=#FAC470FF>" + missingGoldText + "</color>";
            noteText.text = LocalizationManager.GetParam("UI_Text_YouNeed") + " " + missingGoldText + " " + LocalizationManager.GetParam("UI_Text_GoldToBuy") + " \"" + LocalizationManager.GetParam(item.Name) + "\" ";
        }
        PlayerStateView.Instance.Refresh();
        base.Open(null);
    }

    public override void Refresh()
    {
        MessageView.Instance.Close();
        int missingGold = itemInfo.Gold - Global.Gold;
        string missingGoldText = string.Empty;
        // Unlike Open, a price already covered (negative shortfall) is shown here as +0.
        missingGoldText = ((missingGold >= 0) ? ("+" + missingGold) : "+0");
        missingGoldText = "<color=#FAC470FF>" + missingGoldText + "</color>";
        // For language IDs 6 and 8 the item name leads the sentence; every other language puts it
        // at the end.
        if (LocalizationManager.lastLanguageID == 6 || LocalizationManager.lastLanguageID == 8)
        {
            noteText.text = "<color=#FAC470FF>" + LocalizationManager.GetParam(itemInfo.Name) + "</color> " + LocalizationManager.GetParam("UI_Text_YouNeed") + " " + missingGoldText + " " + LocalizationManager.GetParam("UI_Text_GoldToBuy");
        }
        else
        {
            noteText.text = LocalizationManager.GetParam("UI_Text_YouNeed") + " " + missingGoldText + " " + LocalizationManager.GetParam("UI_Text_GoldToBuy") + " <color=#FAC470FF>" + LocalizationManager.GetParam(itemInfo.Name) + "</color>";
        }
    }

    private void CreateItem(RectTransform content, List<MainShopItemInfo> items)
    {
        // The height fits rows of three 350-unit cells minus 20; e.g. 7 items give (7+2)/3 = 3
        // rows, so the height is 1030.
        content.sizeDelta = new Vector2(content.sizeDelta.x, 350 * ((items.Count + 2) / 3) - 20);
        for (int i = 0; i < items.Count; i++)
        {
            GameObject prefabIns = PrefabManager.Instance.GetPrefabIns("Prefab/ViewElement/MainShopItem", Vector3.zero, Vector3.one, content);
            MainShopItemView mainShopItemView = prefabIns.AddComponent<MainShopItemView>();
            mainShopItemView.RefreshItemView(items[i]);
            // Each entry calls Refresh, so the note is recomputed against the current gold
            // whenever an entry invokes its callback.
            mainShopItemView.CallBack = Refresh;
        }
    }

    public override void Doback()
    {
        Close();
        base.Doback();
    }

    public override void Close()
    {
        if (OnClose != null)
        {
            OnClose();
        }
        base.Close();
    }
}
