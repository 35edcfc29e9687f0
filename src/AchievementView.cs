/*
 * On first open the gallery wires its widgets, filters the achievements, writes the
 * unlocked/listed count and sizes the loop list in rows; that setup runs only while isInit is
 * false, so the list and count are not rebuilt on each open. The loop list then asks
 * OnGetItemByIndex for each row it shows, and that method fills rowMax cells from the filtered
 * list by flat index. Every open also refreshes the player state view before the base open.
 */
using UnityEngine;
using System.Collections.Generic;
using SuperScrollView;
using UnityEngine.UI;

/// <summary>
/// Achievement gallery, the twin of TrophyView: rows of rowMax icons over AchievementControl's
/// achievements, with the unlocked count. Unlocked icons show their mark; a click shows the tip with the progress.
/// </summary>
public class AchievementView : ViewBase<AchievementView>
{
    private Text CollectionText;
    private Button CloseButton;
    private SelectGroup selectGroup;
    private LoopListView2 mLoopListView;
    private List<Achievement> achievements;
    private int rowMax = 6;

    public override void Open(UnityEngine.Events.UnityAction OnInit = null)
    {
        if (!isInit)
        {
            transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
            CloseButton = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
            mLoopListView = transform.Find("BodyPanel/ScrollView").GetComponent<LoopListView2>();
            CollectionText = transform.Find("BodyPanel/Text").GetComponent<Text>();
            CloseButton.onClick.AddListener(Close);
            selectGroup = gameObject.AddComponent<SelectGroup>();
            selectGroup.InitComponent(1, 1, TipView.OnUnselectElement);

            // Hidden achievements are listed only once unlocked.
            achievements = SingletonComponent<AchievementControl>.Instance.Achievements.FindAll(x => x.Hide == 0 || x.Enable == 1);
            CollectionText.text = achievements.FindAll(x => x.Enable == 1).Count + "/" + achievements.Count;
            // Row count is the ceiling of count / rowMax: 13 achievements give (13 + 5) / 6 = 2
            // rows, so the last row is partly filled.
            mLoopListView.InitListView((achievements.Count + rowMax - 1) / rowMax, OnGetItemByIndex);
        }
        ViewBase<PlayerStateView>.Instance.Refresh();
        base.Open(OnInit);
    }

    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int rowIndex)
    {
        if (rowIndex < 0)
        {
            return null;
        }
        LoopListViewItem2 item = listView.NewListViewItem("RowPrefab");
        AchievementRow row = item.GetComponent<AchievementRow>();
        // The flag keeps row.Init to one call per item object, so a reused item does not get set
        // up twice.
        if (!item.IsInitHandlerCalled)
        {
            item.IsInitHandlerCalled = true;
            row.Init(rowMax, selectGroup);
        }
        for (int i = 0; i < rowMax; i++)
        {
            // Cell i of row r shows achievement r * rowMax + i; with 13 achievements, row 2 covers
            // indexes 12 to 17, so only its first cell is active.
            int index = rowIndex * rowMax + i;
            row.AchievementItems[i].SetActive(index < achievements.Count);
            if (index < achievements.Count)
            {
                Achievement achievement = achievements[index];
                Image icon = row.AchievementItems[i].GetComponent<Image>();
                icon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("achievement", achievement.Image);
                // The child "Image" is the unlocked mark, shown only when Enable is 1.
                icon.transform.Find("Image").gameObject.SetActive(achievement.Enable == 1);
                // The tip's right title is the progress, e.g. "0/1" until reached.
                icon.GetComponent<TipViewHelper>().Init(achievement.CurrentValue + "/" + achievement.DetermineValue, achievement.Name, achievement.Des, new Vector2(800, 200), Vector2.zero, Vector2.zero, 4);
            }
        }
        return item;
    }

    public override void Doback()
    {
        Close();
        base.Doback();
    }
}
