/*
 * Runs the main shop screen. Open caches its widgets once and wires the back and hero buttons.
 * Refresh rebuilds the coin, extra and upgrade sections from MainShopItemInfo records filtered by
 * Type and Enable, sizes the scroll content to fit, shows the sprite of the selected skin's
 * character, and wires three jump buttons that scroll to each section. Closing returns to
 * ModeView.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainShopView : ViewBase<MainShopView>
{
    private Button backButton;
    private RectTransform InfoPanel;//InfoPanel
    private RectTransform ShopContent;//商店内容
    private RectTransform CoinsContent;//金币包
    private RectTransform HeroContent;//外观
    private RectTransform ExtraContent;//额外道具
    private RectTransform UpgradeContent;//强化保险
    private List<MainShopItemInfo> AllInfo;

    private LocalizationListener HeroNameText;
    private SpriteRenderer HeroImage;

    private Button HeroBtn;

    private Button btn1;
    private Button btn2;
    private Button btn3;

    public MainShopView() { }

    public override void Open(UnityEngine.Events.UnityAction OnInit = null)
    {
        if (!isInit)
        {
            AllInfo = MainShopItemInfoDictionary.GetParamList();

            backButton = transform.Find("BodyPanel/Button_Back").GetComponent<Button>();
            InfoPanel = transform.Find("BodyPanel/InfoPanel").GetComponent<RectTransform>();
            ShopContent = transform.Find("BodyPanel/InfoPanel/Viewport/Content").GetComponent<RectTransform>();
            CoinsContent = ShopContent.Find("CoinsContent").GetComponent<RectTransform>();
            HeroContent = ShopContent.Find("HeroContent").GetComponent<RectTransform>();
            ExtraContent = ShopContent.Find("ExtraContent").GetComponent<RectTransform>();
            UpgradeContent = ShopContent.Find("UpgradeContent").GetComponent<RectTransform>();

            HeroNameText = transform.Find("BodyPanel/HeroInfoText").GetComponent<LocalizationListener>();
            HeroImage = transform.Find("BodyPanel/HeroImage/Character_Sprite").GetComponent<SpriteRenderer>();
            btn1 = transform.Find("BodyPanel/Button1").GetComponent<Button>();
            btn2 = transform.Find("BodyPanel/Button2").GetComponent<Button>();
            btn3 = transform.Find("BodyPanel/Button3").GetComponent<Button>();
            backButton.onClick.AddListener(Close);
            HeroBtn = transform.Find("BodyPanel/HeroButton").GetComponent<Button>();
            HeroBtn.onClick.AddListener(OpenHeroInfo);
        }
        base.Open(OnInit);
    }

    public override void Refresh()
    {
        PlayerStateView.Instance.Open();
        // The height starts at 30 here, and each CreateItem call adds its section on top.
        ShopContent.sizeDelta = new Vector2(0, 30);
        Utils_Transform.DeleteAllChild(CoinsContent);
        Utils_Transform.DeleteAllChild(HeroContent);
        Utils_Transform.DeleteAllChild(ExtraContent);
        Utils_Transform.DeleteAllChild(UpgradeContent);

        // Only enabled records of types 1, 3 and 4 are shown. HeroContent is cleared but gets no
        // items here.
        List<MainShopItemInfo> type1List = AllInfo.FindAll(x => x.Type == 1 && x.Enable == 1);
        List<MainShopItemInfo> type3List = AllInfo.FindAll(x => x.Type == 3 && x.Enable == 1);
        List<MainShopItemInfo> type4List = AllInfo.FindAll(x => x.Type == 4 && x.Enable == 1);

        CreateItem(CoinsContent, type1List);
        CreateItem(ExtraContent, type3List);
        CreateItem(UpgradeContent, type4List);
        Character hero = CharacterDictionary.GetParam(Global.CurrentSelectSkin.CharacherID);
        HeroNameText.Key = hero.Name;
        HeroImage.sprite = AssetbundleLoader.Instance.LoadSprite(hero.SpritePackage, hero.Sprite);
        // The offsets use rows of three items at 350 each, with (count−1)/3+1 rows. Example: 7
        // coin items gives 3 rows, so btn1 scrolls to 100+1050−20+10 = 1140. btn2 adds the extra
        // section in the same way.
        btn3.onClick.AddListener(delegate { ShopContent.anchoredPosition = new Vector2(0, 0); });
        btn1.onClick.AddListener(delegate { ShopContent.anchoredPosition = new Vector2(0, 100 + 350 * ((type1List.Count - 1) / 3 + 1) - 20 + 10); });
        btn2.onClick.AddListener(delegate { ShopContent.anchoredPosition = new Vector2(0, 100 + 350 * ((type1List.Count - 1) / 3 + 1) - 20 + 10 + 100 + 350 * ((type3List.Count - 1) / 3 + 1) - 20 + 10); });
        base.Refresh();
    }

    public override void Doback()
    {
        Close();
        base.Doback();
    }

    private void CreateItem(RectTransform content, List<MainShopItemInfo> items)
    {
        // Rows are ceil(count/3) and the trailing 20 of spacing is removed. Example: 7 items gives
        // (9)/3 = 3 rows, or 1030.
        content.sizeDelta = new Vector2(content.sizeDelta.x, 350 * ((items.Count + 2) / 3) - 20);
        // Refresh sets x to 0, so only the height grows. Each section adds its own height plus 100
        // for its header and gap.
        ShopContent.sizeDelta +=new Vector2( ShopContent.sizeDelta.x, content.sizeDelta.y+90+10);
        for (int i = 0; i < items.Count; i++)
        {
            GameObject parent = PrefabManager.Instance.GetPrefabIns("Prefab/ViewElement/MainShopItem", Vector3.zero, Vector3.one, content);
            MainShopItemView parentView = parent.AddComponent<MainShopItemView>();
            parentView.RefreshItemView(items[i]);
        }
    }

    public override void Close()
    {
        // ModeView is opened before this view closes, so the menu is restored on every close.
        ModeView.Instance.Open();
        base.Close();
    }

    public void OpenHeroInfo()
    {
        // This calls base.Close and not the override, so ModeView is not opened now; the hero
        // view's callback reopens it later.
        HeroSelectView.Instance.Open(() => ModeView.Instance.Open());
        base.Close();
    }
}
