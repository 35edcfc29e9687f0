/*
 * Shows one event choice: an icon, a localized description and, for options with a price, a button
 * whose confirm state runs the option. The option is found from the GameObject's name, read as its
 * config ID. SelectComponent clicks drive the selected and unselectable states. LateUpdate
 * deselects the option when the pointer goes down anywhere except on cards, relics or the confirm
 * button. It also releases an unselectable option after 0.2 seconds.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// 事件View
public class EventElementView : MonoBehaviour
{
    public EventOptionConfig OptionConfig;
    private Image eventImage;
    private LocalizationListener eventText;
    private ItemButton itemButton;
    private SelectComponent sc;
    private bool isCannotSelect = false;
    private bool isSelect;
    private float backTime = 0;
    void Awake()
    {
        sc = GetComponent<SelectComponent>();

        // The GameObject name must be a whole number, or int.Parse throws before anything else is
        // set up.
        OptionConfig = EventOptionConfigDictionary.GetParam(int.Parse(gameObject.name));
        eventImage = transform.Find("Image").GetComponent<Image>();
        eventImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("eventicon", OptionConfig.ImageName);
        
        eventText = eventImage.transform.Find("Text").GetComponent<LocalizationListener>();

        eventText.Key = OptionConfig.Describe;

        //价格描述为空，或者为null，不创建itemButton
        if (string.IsNullOrEmpty(OptionConfig.PayDescribe) || OptionConfig.PayDescribe.ToLower() == "null")
        {
        }
        else
        {
            // The button sits 230 units below the option's centre.
            itemButton = SingletonComponent<PrefabManager>.Instance.GetItemButtonPrefab(new Vector3(0, -230, 0), Vector3.one, transform).AddComponent<ItemButton>();

            itemButton.GetComponent<PlaySounds>().clipName = OptionConfig.AudioClipName;

            // First state: the price in yellow. Second state: a larger confirm button that calls
            // OnConfirm.
            ItemButtonState itemButtonState1 = new ItemButtonState
            {
                text = OptionConfig.PayDescribe,
                Color = Utils_Color.Yellow_Text,
                BackGroundImageName = string.Empty
            };
            ItemButtonState itemButtonState2 = new ItemButtonState
            {
                text = "UI_Text_Confirm",
                Color = Utils_Color.Black_Text,
                BackGroundImageName = "Button_02",
                ConfirmEvent = OnConfirm,
                needBig = true,
            };
            itemButton.InitItemButton(itemButtonState1, itemButtonState2);
        }
        // Options start unselected, which also sets up the button's matching state.
        SetSelectState(false);
    }

    public void SetEnableState(bool state)
    {
        // Shows the unavailable image and hides the button and the description.
        eventImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("eventicon", "ChooseCard_Notavailable");
        // Options without a price button have no button to hide.
        if (itemButton != null)
        {
            itemButton.gameObject.SetActive(false);
        }
        eventText.gameObject.SetActive(false);
    }

    public void SetSelectState(bool state)
    {
        isSelect = state;
        if (state)
        {
            eventImage.transform.localScale = Vector3.one * 1.1f;
        }
        else
        {
            eventImage.transform.transform.localScale = Vector3.one;
        }
        if (itemButton != null)
        {
            // The price button follows the option's selection state.
            itemButton.SetActiveState(state);
        }
    }

    public void SetCannotSelectState(bool state)
    {
        isCannotSelect = state;
        if (state)
        {            
            SingletonComponent<AudioManager>.Instance.SoundPlay("VFX COMMONS/protect_shield (wood)", 0);

            eventImage.transform.localScale = Vector3.one * 1.1f;
        }
        else
        {
            eventImage.transform.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// 确认选项
    /// </summary>
    public void OnConfirm()
    {
        SDKHelper.Instance.Event("EventOptions", OptionConfig.ID.ToString());
        // Turns off raycasts on the button before the option runs, so a second click cannot
        // confirm the option twice.
        itemButton.GetComponent<Image>().raycastTarget = false;
        SingletonComponent<EventActionInterpreter>.Instance.InterpreterOptions(OptionConfig, AdventureData.heroData, null, null);
    }

    /// <summary>
    ///   <para>3个“被选择”的状态    1选择2特殊情况选择(下一个奖励选择界面)  3表现无法选择ChooseCard_Notavailable/</para>
    ///   <para />
    /// </summary>
    public void LateUpdate()
    {
        if (isSelect && (InputHelper.MouseDownOrTouchPoint()))
        {
            if (InputHelper.isMouseDownOrTouchPointOnGameObject())
            {

                PointerEventData eventData = new PointerEventData(Utils_Transform.GetEventSystem());
                eventData.pressPosition = InputHelper.GetMouseOrTouchPoint();
                eventData.position = InputHelper.GetMouseOrTouchPoint();               
                List<RaycastResult> rayList = new List<RaycastResult>();
                Utils_Transform.GetGraphicRaycaster().Raycast(eventData, rayList);


                // Deselects when the top UI hit is none of the Card, Relics or ConfirmButton tags.
                // Clicks on the confirm button or on shown rewards keep the option selected.
                if (rayList.Count == 0 || (rayList[0].gameObject.tag != "Card" && rayList[0].gameObject.tag != "Relics" && rayList[0].gameObject.tag != "ConfirmButton"))
                {
                    GetComponent<SelectComponent>().OnPointerClick(null);
                }
            }
            else
            {
                // A press outside any UI also deselects.
                GetComponent<SelectComponent>().OnPointerClick(null);
            }
        }
        if(isCannotSelect)
        {
            // Time spent unselectable adds up; every 0.2 seconds it clicks the SelectComponent
            // once and starts counting again.
            if(backTime <0.2f)
            {
                backTime += Time.deltaTime;
            }
            else
            {
                sc.OnPointerClick(null);
                backTime = 0;
            }
        }
    }
}
