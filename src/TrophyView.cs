/*
 * An achievement grid: on first open it keeps the visible trophies (not hidden, or enabled), shows
 * how many have reached their target, works out how many fit per row from the row prefab's width,
 * and sizes a recycling LoopListView2 in rows. OnGetItemByIndex fills each row on demand, greying
 * unfinished trophies and setting up their tips. Every item joins one SelectGroup, whose callback
 * scrolls an item that is off-screen into view.
 */
using UnityEngine;
using System.Collections.Generic;
using SuperScrollView;
using UnityEngine.UI;

public class TrophyView : ViewBase<TrophyView>
{
    public Toggle CurrentToggles;
    private Text CollectionText;
    Image background;
    private Button CloseButton;
    RectTransform contentTrans;
    SelectGroup selectGroup;
    LoopListView2 mLoopListView;
    int ItemCount;
    private Material GreyMat;
    private Material defaultMat;
    private List<Trophy> trophies;
    private int rowMax = 6;

    public override void Open(UnityEngine.Events.UnityAction OnInit = null)
    {
        if (!isInit)
        {
            background = transform.Find("BackgroundImage").GetComponent<Image>();
            CloseButton = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
            contentTrans = transform.Find("BodyPanel/ScrollView/Viewport/Content").GetComponent<RectTransform>();
            mLoopListView = transform.Find("BodyPanel/ScrollView").GetComponent<LoopListView2>();
            CollectionText = transform.Find("BodyPanel/Text").GetComponent<Text>();
            background.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
            GreyMat = Resources.Load("Material/Grey") as Material;
            defaultMat = background.material;
            CloseButton.onClick.AddListener(Close);
            selectGroup = this.gameObject.AddComponent<SelectGroup>();
            selectGroup.InitComponent(1, 1, OnSelectElenent);

            trophies = TrophyDictionary.GetParamList().FindAll(x => x.Hide == 0 || x.Enable == 1);
            ItemCount = trophies.Count;
            // The counter treats a trophy as reached when CurrentValue meets DetermineValue, while
            // the grid uses Enable.
            int count = trophies.FindAll(x => x.CurrentValue >= x.DetermineValue).Count;
            CollectionText.text = count + "/" + ItemCount;

            // Items are 260 wide with 20 of margin, truncated, e.g. a 1580-wide row gives 1560 /
            // 260 = 6. The width must be at least 280 so that rowMax is at least 1, because the
            // next line divides by it.
            rowMax = (int)((transform.Find("BodyPanel/ScrollView/Viewport/Content/RowPrefab").GetComponent<RectTransform>().rect.width - 20) / 260f);
            // Ceiling division: 13 trophies at 6 per row give 2 + 1 = 3 rows.
            mLoopListView.InitListView(ItemCount / rowMax + (ItemCount % rowMax > 0 ? 1 : 0), OnGetItemByIndex);
        }
        ViewBase<PlayerStateView>.Instance.Refresh();
        base.Open(OnInit);
    }
    /// <summary>
    /// Rows are recycled, so Init runs once per row object and each slot is rebound on every call.
    /// Slot i of row r shows trophy r × rowMax + i; in the last row, slots past ItemCount are
    /// hidden, e.g. row 2, slot 1 is index 13 and is hidden when there are 13 trophies.
    /// </summary>
    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int rowIndex)
    {
        if (rowIndex < 0)
        {
            return null;
        }

        LoopListViewItem2 item = listView.NewListViewItem("RowPrefab");
        AchievementRow row = item.GetComponent<AchievementRow>();
        if (!item.IsInitHandlerCalled)
        {
            item.IsInitHandlerCalled = true;
            row.Init(rowMax, selectGroup);
        }

        for (int i = 0; i < rowMax; i++)
        {
            int index = rowIndex * rowMax + i;
            if (index >= ItemCount)
                row.AchievementItems[i].SetActive(false);
            else
            {
                row.AchievementItems[i].SetActive(true);
                Trophy itemData = trophies[index];
                Image act = row.AchievementItems[i].GetComponent<Image>();
                act.GetComponent<TipViewHelper>().Init(itemData.Name,itemData.Des, new Vector2(800, 200), Vector2.zero, Vector2.zero, 4);
                act.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("achievement", itemData.Image);
                if (itemData.Enable == 1)//is completed
                {
                    act.material = defaultMat;
                    act.transform.Find("Image").gameObject.SetActive(true);
                }
                else
                {
                    act.material = GreyMat;
                    act.transform.Find("Image").gameObject.SetActive(false);
                    // Targets above 1 get a tip showing progress, such as "3/10", in place of the
                    // plain name tip.
                    if (itemData.DetermineValue > 1)
                        act.GetComponent<TipViewHelper>().Init("" + itemData.CurrentValue + "/" + itemData.DetermineValue, itemData.Name,itemData.Des, new Vector2(800, 200), Vector2.zero,Vector2.zero,4);
                }
            }

        }
        return item;
    }

    /// <summary>
    /// A selected item outside the scroll view is scrolled into view: one in the upper half of the
    /// canvas aligns its row to the top, otherwise its row sits near the bottom using a fixed 370
    /// offset. Deselection is passed on to TipView.
    /// </summary>
    void OnSelectElenent(bool state, GameObject go)
    {
        if (state)
        {
            RectTransform trans = go.GetComponent<RectTransform>();
            RectTransform scrollView = mLoopListView.GetComponent<RectTransform>();
            if (!Utils_Transform.IsFallInContent(trans, scrollView))
            {
                if (Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), trans).y > 0 + 0)
                {
                    contentTrans.anchoredPosition = new Vector3(contentTrans.anchoredPosition.x,-trans.parent.localPosition.y);
                }
                else
                {
                    contentTrans.anchoredPosition = new Vector3(contentTrans.anchoredPosition.x, -scrollView.rect.height + 370  - trans.parent.localPosition.y);
                }
                go.SendMessage("ShowTipDetail");
            }
        }
        else
        {
            TipView.OnUnselectElement(state, go);

        }
    }

    public override void Doback()
    {
        Close();
        base.Doback();
    }
}
