/*
 * Shows a random event screen. ShowEvent marks the event config as used, sets its background, and
 * sets up the view's references on first use. It then picks one option set by weight and
 * instantiates an element for each option. Each option is hidden, selectable, or shown disabled,
 * depending on two condition strings evaluated against the hero data.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventView : ViewBase<EventView> {
    private LocalizationListener talkInfo;
    private Button MapButton;
    private GameObject[] options;
    private HorizontalLayoutGroup OptionsPanel;

    private GameObject EventElementPrefab;
    private SelectGroup selectGroup;

    public EventView() {
    }

    public void ShowEvent(EventConfig eventConfig) {
        // Sets Enable to 0 on the passed config object itself before anything else.
        eventConfig.Enable = 0;
        SDKHelper.Instance.Event("EventStart",eventConfig.ID.ToString());
        SingletonComponent<BackgroundManager>.Instance.LoadBackGround_Name_Event(eventConfig.BackgroundName);
        // One-time setup while the view is not initialized; the shown relic and card lists are
        // cleared only here.
        if(!ViewBase<EventView>.isInit) {
            AdventureData.ShowRelics.Clear();
            AdventureData.ShowCards.Clear();
            talkInfo = transform.Find("BodyPanel/Text").GetComponent<LocalizationListener>();
            MapButton = transform.Find("BodyPanel/CheckMapButton").GetComponent<Button>();

            EventElementPrefab = Resources.Load("Prefab/ViewElement/EventElement") as GameObject;
            OptionsPanel = transform.Find("BodyPanel/OptionsPanel").GetComponent<HorizontalLayoutGroup>();
            if(selectGroup == null) {
                selectGroup = gameObject.AddComponent<SelectGroup>();
            }
            // The map button works only in adventure mode and is hidden otherwise.
            if(Global.Mode == (int)Mode.Adventure) {
                MapButton.onClick.AddListener(CheckMapEvent);
            } else {
                MapButton.gameObject.SetActive(false);
            }
        }
        Open();
        talkInfo.Key = eventConfig.Describe;
        selectGroup.InitComponent(1, 1, null, null);
        // Removes the previous event's options before new ones are created.
        Utils_Transform.DeleteAllChild(OptionsPanel.transform);

        // Each set's chance is its weight for MathfOne, whose returned index picks the set.
        int[] weights = new int[eventConfig.RandomEventOptions.Length];
        for(int i = 0; i < eventConfig.RandomEventOptions.Length; i++) {
            weights[i] = eventConfig.RandomEventOptions[i].chance;
        }
        RandomEventOptions r = eventConfig.RandomEventOptions[Utils_Mathf.MathfOne(weights)];
        options = new GameObject[r.EventOptionsID.Length];

        for(int i = 0; i < options.Length; i++) {
            EventOptionConfig eventOptionConfig = EventOptionConfigDictionary.GetParam(r.EventOptionsID[i]);
            options[i] = Instantiate(EventElementPrefab, OptionsPanel.transform);
            options[i].transform.localScale = Vector3.one;
            // Each element is named by its option ID.
            options[i].name = r.EventOptionsID[i].ToString();

            // An option failing EnableDetermine is hidden. One passing it joins the select group,
            // then is selectable if Determine holds, shown disabled if EnableState is 1, or hidden
            // otherwise.
            bool enableDetermine = DetermineInterPreter.InterPreter(eventOptionConfig.EnableDetermine, AdventureData.heroData, AdventureData.heroData);
            if(!enableDetermine) {
                options[i].SetActive(false);
            } else {
                bool determine = DetermineInterPreter.InterPreter(eventOptionConfig.Determine, AdventureData.heroData, AdventureData.heroData);

                SelectComponent selectComponent = options[i].AddComponent<SelectComponent>();
                EventElementView eventElementView = options[i].AddComponent<EventElementView>();
                eventElementView.OptionConfig = eventOptionConfig;
                selectGroup.AddElement(selectComponent);
                if(determine) {
                    selectComponent.OnSelected = eventElementView.SetSelectState;
                } else if(eventOptionConfig.EnableState == 1) {
                    eventElementView.SetEnableState(false);
                    selectComponent.OnSelected = eventElementView.SetCannotSelectState;
                } else {
                    options[i].SetActive(false);
                }
            }
        }
    }
    public static void ClearOption() {
        // Does nothing until the view has been initialized.
        if (ViewBase<EventView>.isInit) {
            Utils_Transform.DeleteAllChild(ViewBase<EventView>.Instance.OptionsPanel.transform);
        }
    }
    public override void Refresh() {
        ViewBase<HeroStateView>.Instance.ShowHeroState("UI_Text_Event");
        base.Refresh();
    }

    public void CheckMapEvent() {
        // The view stays hidden while the map is shown, and the map's callback reactivates it.
        ViewBase<MapView>.Instance.Open_CheckMap(() => {
            ViewBase<EventView>.Instance.gameObject.SetActive(true);
        });
        ViewBase<EventView>.Instance.gameObject.SetActive(false);
    }
    public override void Close() {
        // OnClose runs before the base close.
        if(OnClose != null) {
            OnClose();
        }
        base.Close();
    }
    public override void Doback() {
        MessageView.Msg_QuitPlay();
        base.Doback();
    }
}
