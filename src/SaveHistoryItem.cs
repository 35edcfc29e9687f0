/*
 * Renders one entry in the save-history list, either the local save (index -1) or a cloud save.
 * Awake caches the child widgets and ties the row's SelectComponent to the confirm button, which
 * stays hidden until the row is selected. AnalysisCloudData reads totals from the save's
 * name/value attributes and counts the collectables in the relic, card and achievement
 * dictionaries. AddSaveDataToContent then fills the title, date and hover tip and wires the
 * confirm button to LoadLocal or LoadData.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class SaveHistoryItem : MonoBehaviour
{

    private Image BackImage;
    private Text TitleText;
    private Text DateText;

    private Button SelectButton;
    private Button ConfirmButton;

    private LocalizationListener ConfirmButtonDateText;
    private Image ConfirmButtonImage;

    private SelectComponent selectComponent;

    private Save saveFile;




    string Detail = string.Empty;
    string time = string.Empty;
    void Awake()
    {
        BackImage = transform.GetComponent<Image>();
        TitleText = transform.Find("Text_Title").GetComponent<Text>();
        DateText = transform.Find("Text_Date").GetComponent<Text>();
        SelectButton = transform.GetComponent<Button>();
        ConfirmButton = transform.Find("ConfirmButton").GetComponent<Button>();
        ConfirmButtonImage = transform.Find("ConfirmButton").GetComponent<Image>();
        ConfirmButtonDateText = transform.Find("ConfirmButton/Text").GetComponent<LocalizationListener>();
        selectComponent = transform.GetComponent<SelectComponent>();
        // Selecting or deselecting the row shows or hides its confirm button.
        selectComponent.OnSelected = ShowConfirm;
        ConfirmButton.gameObject.SetActive(false);
    }

    private void ShowConfirm(bool state)
    {
        ConfirmButton.gameObject.SetActive(state);
    }

    public void AnalysisCloudData(int index, Save save)
    {
        try
         {   
            saveFile = save;
            // Find returns null when an attribute is absent. Gold, Repute and Playtime are
            // dereferenced directly, so a save lacking any of them throws into the catch and
            // leaves the row unfilled, while FoundCount and AchievementCount fall back to 0 below.
            int Gold = save.SingAttributes.Find((x) => { return x.name == "Gold"; }).value;
            int Repute = save.SingAttributes.Find((x) => { return x.name == "Repute"; }).value;    

            stringIntKV foundCount = save.SingAttributes.Find((x) => { return x.name == "FoundCount"; });
            if (foundCount == null)
            {
                 foundCount = new stringIntKV();
                 foundCount.value = 0;
            }
            stringIntKV AchievementCount = save.SingAttributes.Find((x) => { return x.name == "AchievementCount"; });
              if (AchievementCount == null)
            {
                AchievementCount = new stringIntKV();
                 AchievementCount.value = 0;
            }

            string time = Utils_Time.SecondToHours(save.SingAttributes.Find((x) => { return x.name == "Playtime"; }).value).ToString();


            // The collectable total counts relics and cards whose IDs lie strictly between 0 and
            // 9000, so ID 0 and IDs of 9000 or more are left out.
            int CanFoundCount = RelicsDictionary.GetParamList().FindAll((Relics x) => { return x.ID < 9000 && x.ID > 0;}).Count + CardDictionary.GetParamList().FindAll((Card x) => { return x.ID > 0 && x.ID < 9000;}).Count;
            int AchievementCount2 = AchievementDictionary.GetParamList().Count;

            AddSaveDataToContent(index, foundCount.value,CanFoundCount,AchievementCount.value,AchievementCount2,time, Gold, Repute);
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }
    void AddSaveDataToContent(int index, int foundcount,int CanFoundCount,int unnlockAchievementCount,int AchievementCount,string time, int Gold, int Repute)
    {
        // Index -1 marks the local save, which gets the continue button and its own art; any other
        // index is a cloud save loaded through LoadData.
        if (index == -1)
        {
            ConfirmButton.onClick.AddListener(LoadLocal);
            BackImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("", "Choice_Card_Hunt_01");
            ConfirmButtonImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("", "Button_angular_02");
            ConfirmButtonDateText.Key = "UI_Text_Continue";

            ConfirmButtonDateText.SetColor(Utils_Color.Black_Text);
        }

        else
        {
            ConfirmButton.onClick.AddListener(LoadData);
        }
        DateText.text = Utils_Time.ConvertStringToDateTime(saveFile.SaveDate.ToString()).ToString("yyyy/MM/dd HH:mm");

        TitleText.text = index == -1 ? LocalizationManager.GetParam("UI_Text_LocalSave"): LocalizationManager.GetParam("UI_Text_CloudSave");
       
        // Builds the tip body: the collection label with found/total, the achievements label with
        // unlocked/total, then the gold and repute labels with their values, each label wrapped in
        // a color tag.
        Detail = string.Format(" <color=#F7C06D>{1}</color> {2}/{3} <color=#F7C06D>{4}</color> {5}/{6} <color=#F7C06D>{7}</color> {8} <color=#F7C06D>{9}</color> {10} ", string.Empty, LocalizationManager.GetParam("UI_Text_Collection"),foundcount, CanFoundCount, LocalizationManager.GetParam("UI_Text_Achievements"), unnlockAchievementCount,AchievementCount, LocalizationManager.GetParam("UI_Text_Gold"), Gold, LocalizationManager.GetParam("UI_Text_Repute"), Repute);
        time = Utils_Time.ConvertStringToDateTime(saveFile.SaveDate.ToString()).ToString("yyyy/MM/dd HH:mm");
        // The tip is titled with the save date formatted as yyyy/MM/dd HH:mm.
        GetComponent<TipViewHelper>().Init(time, Detail, new Vector2(0, 0), new Vector2(130, 300), new Vector2(-130, -130), 3);
    }




    public void LoadData()
    {

        // Asks for confirmation first: only the confirm callback hands this row's save to
        // UseCloud, while cancel just closes the warning.
        ViewBase<MessageView_Warning>.Instance.Open(LocalizationManager.GetParam("UI_Text_Warning"),
               LocalizationManager.GetParam("UI_Text_SyncWarning"),
           LocalizationManager.GetParam("UI_Text_Cancel"),
           LocalizationManager.GetParam("UI_Text_Confirm"),
           ViewBase<MessageView_Warning>.Instance.Close,
           () =>
           {
               SingletonComponent<Utils_CloudSave>.Instance.UseCloud( saveFile); ;
           }
           );

    }

    public void LoadLocal()
    {
        // Calls QuickSave, then closes the history view without loading anything.
        Singleton<Utils_GameSave>.Instance.QuickSave();
        ViewBase<SaveHistoryView>.Instance.Close();
    }

    public void CloseView()
    {
        ViewBase<SaveHistoryView>.Instance.Close();
    }

}
