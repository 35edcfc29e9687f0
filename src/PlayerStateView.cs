/*
 * Shows the top bar with gold and repute, plus either collection and achievement counters
 * (Adventure mode) or a trophy counter (Arena mode). Open looks up child transforms and buttons
 * when isInit is false and wires the settings and news buttons there. Refresh rewrites every
 * counter, re-binds the mode-specific button listeners and sends a one-time analytics event when
 * the whole collection is found. The Open*View methods keep the collection, achievement and news
 * panels apart by closing the other two. The remaining public methods show tips anchored at
 * top-bar icons, or cloud-save dialogs.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStateView : ViewBase<PlayerStateView>
{
    private Text GoldText;
    private Text ReputeText;

    Button SetButton;
    Button CollectButton;
    Button AchievementButton;
    Button NewsButton;

    Transform collection;
    Transform achievements;
    Transform trophies;


    string titleStr;
    Button TrophiesButton;

    public PlayerStateView()
    {
    }

    /// <summary>
    /// Lookups and listener wiring run only while isInit is false. The OnInit argument is not
    /// passed on to base.Open.
    /// </summary>
    public override void Open(UnityEngine.Events.UnityAction OnInit = null)
    {
        if (!isInit)
        {
            collection = transform.Find("Top/Collection");
            achievements = transform.Find("Top/Achievements");
            trophies = transform.Find("Top/Trophies");

            GoldText = transform.Find("Top/GoldIcon/GoldNum").GetComponent<Text>();
            ReputeText = transform.Find("Top/ReputeIcon/ReputeNum").GetComponent<Text>();

            SetButton = transform.Find("Top/SetButton").GetComponent<Button>();
            CollectButton = transform.Find("Top/Collection/CollectButton").GetComponent<Button>();
            AchievementButton = transform.Find("Top/Achievements/AchievementsButton").GetComponent<Button>();
            NewsButton = transform.Find("Top/NewsButton").GetComponent<Button>();
            TrophiesButton = transform.Find("Top/Trophies/TrophiesButton").GetComponent<Button>();

            // Only SetButton and NewsButton get their handlers here. The collection, achievement
            // and trophy buttons are re-bound on every Refresh instead.
            SetButton.onClick.AddListener(OpenSetView);
            NewsButton.onClick.AddListener(OpenNewsView);
        }
        base.Open();
    }

    public override void Refresh()
    {
        GoldText.text = Global.Gold.ToString();
        ReputeText.text = Global.Repute.ToString();

        // Moving to the last sibling draws this bar above the other UI under the same parent.
        this.transform.SetAsLastSibling();

        if (Global.Mode == (int)Mode.Adventure)
        {
            // The total counts relics and cards with IDs from 1 to 8999. For example, 120 such
            // relics and 300 such cards give 420, so the label reads "FoundCount/420".
            int collectionTotal = RelicsDictionary.GetParamList().FindAll((Relics x) => { return x.ID < 9000 && x.ID > 0; }).Count
            + CardDictionary.GetParamList().FindAll((Card x) => { return x.ID > 0 && x.ID < 9000; }).Count;

            transform.Find("Top/Collection/CollectionNum").GetComponent<Text>().text = Global.FoundCount + "/" + collectionTotal;
            // The denominator counts achievements that are not hidden (Hide == 0) or are enabled
            // (Enable == 1). A hidden achievement therefore joins the total once its Enable is 1.
            transform.Find("Top/Achievements/AchievementsNum").GetComponent<Text>().text = SingletonComponent<AchievementControl>.Instance.UnlockCount
                + "/" + AchievementDictionary.GetParamList().FindAll((Achievement x) => { return x.Hide == 0 || x.Enable == 1; }).Count;

            // The booster icon uses the "on" sprite and colours only when the unlock value is
            // exactly 1. Any other value shows the greyed "off" style.
            if (Global.UnlockDatas.GetValue("Shop_3001") == 1)
            {
                transform.Find("Top/BoosterIcon").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(string.Empty,"Booster_On");
                transform.Find("Top/BoosterIcon/Text").GetComponent<Text>().color = Utils_Color.Gold_Text;
                transform.Find("Top/BoosterIcon/Num").GetComponent<Text>().color = Utils_Color.White;
            }
            else {
                transform.Find("Top/BoosterIcon").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(string.Empty,"Booster_Off");
                transform.Find("Top/BoosterIcon/Text").GetComponent<Text>().color = Utils_Color.Grey_Text;
                transform.Find("Top/BoosterIcon/Num").GetComponent<Text>().color = Utils_Color.Grey_Text;
            }

            collection.gameObject.SetActive(true);
            achievements.gameObject.SetActive(true);
            trophies.gameObject.SetActive(false);
            
            // Listeners are cleared before adding, so repeated Refresh calls leave one handler per
            // button.
            CollectButton.onClick.RemoveAllListeners();
            CollectButton.onClick.AddListener(OpenCollectView);
            AchievementButton.onClick.RemoveAllListeners();
            AchievementButton.onClick.AddListener(OpenAchievementView);
            
            // The flag key includes the total. If the total later changes, say from 420 to 430,
            // the new key is 0 again and the event fires once more after all 430 are found.
            if (Global.FoundCount == collectionTotal && Global.GetValueFromSingleDatasAndPlayerPrefs("AllCollection_" + collectionTotal)==0)
            {
                Global.SetDataToSingleDatasAndPlayerPrefs("AllCollection_" + collectionTotal, 1);
                Singleton<AnalysisManager>.Instance.Event("AllCollection", collectionTotal.ToString());
            }
        }
        else if (Global.Mode == (int)Mode.Arena)
        {
            collection.gameObject.SetActive(false);
            achievements.gameObject.SetActive(false);
            trophies.gameObject.SetActive(true);
            TrophiesButton.onClick.RemoveAllListeners();
            TrophiesButton.onClick.AddListener(OpenTrophiesView);

            // The numerator counts trophies with Enable == 1. The denominator counts trophies that
            // are not hidden or are enabled, so every enabled trophy appears in both numbers.
            int achieveNum = TrophyDictionary.GetParamList().FindAll((Trophy x) => { return x.Enable == 1; }).Count;
            trophies.Find("TrophiesNum").GetComponent<Text>().text = achieveNum + "/" +
                TrophyDictionary.GetParamList().FindAll((Trophy x) => { return x.Hide == 0 || x.Enable == 1; }).Count;
        }
        // In modes other than Adventure and Arena, only gold, repute and sibling order change
        // before base.Refresh.
        base.Refresh();
    }

    public void OpenTrophiesView()
    {
        ViewBase<TrophyView>.Instance.Open();
    }


    public void OpenSetView()
    {
        ViewBase<SetView>.Instance.Open();
    }
    /// <summary>
    /// A panel opens only if its isInit is false. Opening it closes the other two of collection,
    /// achievement and news, and OpenAchievementView and OpenNewsView follow the same pattern.
    /// </summary>
    public void OpenCollectView() {
        if (!ViewBase<CollectionView>.isInit)
        {
            ViewBase<CollectionView>.Instance.Open();
            ViewBase<AchievementView>.TryClose();
            ViewBase<NewsView>.TryClose();
        }
    }


    public void OpenAchievementView()
    {
        if (!ViewBase<AchievementView>.isInit)
        {
            ViewBase<AchievementView>.Instance.Open();
            ViewBase<NewsView>.TryClose();
            ViewBase<CollectionView>.TryClose();
        }
    }


    public void OpenNewsView()
    {
        if (!ViewBase<NewsView>.isInit)
        {
            ViewBase<NewsView>.Instance.Open();
            ViewBase<AchievementView>.TryClose();
            ViewBase<CollectionView>.TryClose();
        }
    }

    public void NotEnoughRepute()
    {
        // The repute icon's position is converted to a canvas point, and the tip is placed 160
        // units above it with a TopCenter anchor.
        Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(),transform.Find("Top/ReputeIcon"));
        ViewBase<FreeSizeTipView>.Instance.ShowTip(AnchorDir.TopCenter, 0, pos, new Vector2(0, 160), "UI_Text_ReputeNotEnough", TextAnchor.MiddleCenter);
    }
    public void NotEnoughGold()
    {
        Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(),transform.Find("Top/GoldIcon"));
        // Unlike the repute tip, this one uses a RightTop anchor shifted 220 units left, still 160
        // units up.
        ViewBase<FreeSizeTipView>.Instance.ShowTip(AnchorDir.RightTop, 0, pos, new Vector2(-220, 160), "UI_Text_GoldNotEnough", TextAnchor.MiddleCenter);
    }

    public void NewAchievement()   //新解锁成就提示
    {
        Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform.Find("Top/Achievements/AchievementsButton_Image"));
        ViewBase<FreeSizeTipView>.Instance.ShowTip(AnchorDir.TopCenter,0,pos,new Vector2(0,150), "UI_Text_UnlockAchievement", TextAnchor.MiddleCenter);
    }

    public void NewTrophy()
    {
        // Anchored like NewAchievement, but at the trophies button image and with the trophy text.
        Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform.Find("Top/Trophies/TrophiesButton_Image"));
        ViewBase<FreeSizeTipView>.Instance.ShowTip(AnchorDir.TopCenter, 0, pos, new Vector2(0, 150), "UI_Text_UnlockTrophy", TextAnchor.MiddleCenter);
    }

    public void SyncFailed()
    {
        // The first callback retries by downloading the cloud save. The second opens an external
        // help page, and the third calls TemporaryCloseCloud.
        MessageView_ConfirmCancelClose.Instance.Open(LocalizationManager.GetParam("UI_Text_SyncFail"), "UI_Text_TryAgian", "UI_Text_Help",
            SingletonComponent<Utils_CloudSave>.Instance.DownloadCloudSave, () => { Utils_NetWork.JunpToURL("https://help.example/faq/en"); },
            SingletonComponent<Utils_CloudSave>.Instance.TemporaryCloseCloud);
    }

    public void UploadFailed()
    {
        // Retrying calls UploadCloudSave. The second callback is null.
        MessageView_ConfirmClose.Instance.Open("UI_Text_CloudSaveFail", "UI_Text_TryAgian", SingletonComponent<Utils_CloudSave>.Instance.UploadCloudSave, null);

    }

    public void Syncing()
    {
        // The sync and upload tips all anchor at the collect button image and pass false as the
        // last ShowTip argument, unlike the other tips.
        Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform.Find("Top/Collection/CollectButton_Image"));
        ViewBase<FreeSizeTipView>.Instance.ShowTip(AnchorDir.TopCenter, 0, pos, new Vector2(0, 160), "UI_Text_Syncing", TextAnchor.MiddleCenter,false);
    }

    public void SyncSuccess()
    {
        Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform.Find("Top/Collection/CollectButton_Image"));
        ViewBase<FreeSizeTipView>.Instance.ShowTip(AnchorDir.TopCenter, 0, pos, new Vector2(0, 160), "UI_Text_SyncSuccess", TextAnchor.MiddleCenter, false);
    }

    public void UploadSuccess()
    {
        Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform.Find("Top/Collection/CollectButton_Image"));
        ViewBase<FreeSizeTipView>.Instance.ShowTip(AnchorDir.TopCenter, 0, pos, new Vector2(0, 160), "UI_Text_CloudSaveSuccess", TextAnchor.MiddleCenter, false);
    }

    public override void OnEnable()
    {
    }
}
