/*
 * Lists news cards in a scroll view. Refresh keeps only entries that are enabled, not dismissed
 * and whose Determine expression passes, then sorts them by priority. For each entry it creates
 * the prefab, binds its texts and attaches a button action. The content height is 420 units per
 * visible card, and dismissing or skipping a card takes its space back out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;

public class NewsView : ViewBase<NewsView> {
    public RectTransform content;
    private Button BackButton;
    public override void Open(UnityAction OnInit = null) {
        // The background, content and close button are looked up only once; later Opens reuse
        // them.
        if (!isInit) {

            var newsBackgroundImage = transform.Find("BackgroundImage").GetComponent<Image>();
            newsBackgroundImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");

            content = transform.Find("BodyPanel/ScrollView/Viewport/Content").GetComponent<RectTransform>();
            BackButton = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
            BackButton.onClick.AddListener(Close);
        }
        base.Open(OnInit);
        PlayerStateView.Instance.Open();
    }

    public override void Refresh() {

        // Clears the old cards so that each Refresh rebuilds the list instead of stacking a second
        // copy.
        content.DeleteAllChild();
        List<News> newsShowList = new List<News>();
        for (int i = 0; i < NewsDictionary.GetParamList().Count; i++) {
            // An entry is shown only when RemoveNews_<ID> is 0, Enable is 1 and its Determine
            // string evaluates to true.
            if (Global.UnlockDatas.GetValue("RemoveNews_" + NewsDictionary.GetParamList()[i].ID) == 0 &&
                NewsDictionary.GetParamList()[i].Enable == 1 &&
                DetermineInterPreter.InterPreter(NewsDictionary.GetParamList()[i].Determine)) {
                newsShowList.Add(NewsDictionary.GetParamList()[i]);
            }
        }
        // OrderBy is ascending and stable, so lower priority values come first and equal ones keep
        // table order.
        newsShowList = newsShowList.OrderBy(x => x.priority).ToList();
        int count = 0;
        for (int i = 0; i < newsShowList.Count; i++) {
            // count tracks visible cards for the height set below; an already bought package
            // undoes its increment.
            count++;
            // news, newsGO and eventValues are declared inside the loop, so each button's closure
            // keeps its own entry.
            var news = newsShowList[i];
            var newsGO = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/" + news.PrefabName, Vector3.zero, Vector3.one, content);
            var ButtonOfNews = newsGO.transform.Find("Button").GetComponent<Button>();
            var titleText = newsGO.transform.Find("Text_title").GetComponent<LocalizationListener>();
            var desText = newsGO.transform.Find("Text_Des").GetComponent<LocalizationListener>();
            var buttonText = newsGO.transform.Find("Button/Text").GetComponent<LocalizationListener>();
            titleText.Key = news.TitleText;
            desText.Key = news.DesText;
            buttonText.Key = news.ButtonText;
            // ButtonEvent is an action name, optionally followed by '-' and an argument. For
            // example, BuyPackage-12 parses 12 as a shop item ID. Only the actions listed below
            // get a handler.
            string[] eventValues = news.ButtonEvent.Split('-');
            switch (eventValues[0]) {
                case "OK":
                    ButtonOfNews.onClick.AddListener(() =>
                    {
                        // Dismissal is saved, the card is hidden, and its 420 units are removed
                        // from the content height.
                        Global.UnlockDatas.SetData("RemoveNews_" + news.ID, 1);
                        newsGO.gameObject.SetActive(false);
                        content.sizeDelta = new Vector2(0, content.sizeDelta.y - 420);
                    });
                    break;
                case "Rate":
                    ButtonOfNews.onClick.AddListener(() =>
                    {
                        SDKHelper.Instance.Rate();
                    });
                    break;
                case "OpenLink":
                    ButtonOfNews.onClick.AddListener(() =>
                    {
                        Utils_NetWork.JunpToURL(eventValues[1]);
                    });
                    break;
                case "BuyPackage":
                    var packageInfo = MainShopItemInfoDictionary.GetParam(int.Parse(eventValues[1]));
                    // An already bought package is hidden and not counted, so it takes up no
                    // height.
                    if (Global.UnlockDatas.GetValue("Shop_" + packageInfo.ID) == 1) {
                        count--;
                        newsGO.gameObject.SetActive(false);
                    }
                    else {
                        newsGO.transform.Find("Image_package").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("shop", packageInfo.SpriteName);
                        ButtonOfNews.onClick.AddListener(() =>
                        {
                            MessageView.BuyItem(packageInfo);
                        });
                    }
                    break;
                case "BuyHero":
                    ButtonOfNews.onClick.AddListener(() =>
                    {
                        // Closes the shop, menu and world views first, then opens hero selection
                        // with the parsed number.
                        MainShopView.TryClose();
                        ModeView.TryClose();
                        WorldSelectView.TryClose();
                        Close();
                        HeroSelectView.Instance.Open(null, int.Parse(eventValues[1]));
                    });
                    break;
                default:
                    break;
            }
        }
        // For example, three visible cards give a height of 420 × 3 + 15 = 1275.
        content.sizeDelta = new Vector2(0, 420 * count + 15);
        PlayerStateView.Instance.Refresh();
        base.Refresh();
    }

    public override void Close() {
        base.Close();
    }
    public override void Doback() {
        Close();
        // Back closes the list before the base back handling.
        base.Doback();
    }
}
