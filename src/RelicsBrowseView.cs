/*
 * Shows a row of relics that the player may pick from or leave. Open calls Refresh, which clears
 * earlier items and makes sure a SelectGroup exists. It then sets up selection, spawns one
 * selectable relic item per array entry and wires the confirm button. Confirming passes the
 * SelectGroup to OnConfirm when the group has reported enough picks; otherwise it runs CallBack.
 * Both paths close the view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RelicsBrowseView : ViewBase<RelicsBrowseView>
{
    private Transform horizontal;
    private Button confirmButton;
    private TextControl confirmButtonText;

    UnityAction<SelectGroup> OnConfirm;
    UnityAction<bool, GameObject,TextControl> OnSelect;

    UnityAction CallBack;

    SelectGroup SelectGroup;

    bool confirmButtonState;


    public RelicsBrowseView()
    {
    }

    /// <summary>
    /// The SelectGroup is reused if present, or added otherwise. Child references are looked up
    /// again each time, and all items under Horizontal are deleted so none from an earlier open
    /// remain.
    /// </summary>
    public override void Refresh()
    {
        TipView.HideTip();
        SelectGroup = transform.GetComponent<SelectGroup>();
        if(SelectGroup == null)
        {
            SelectGroup = gameObject.AddComponent<SelectGroup>();
        }

        transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
        horizontal = transform.Find("BodyPanel/Horizontal");
        confirmButton = transform.Find("BodyPanel/Button").GetComponent<Button>();
        confirmButton.GetComponent<Image>().raycastTarget = true;
        confirmButtonText =  transform.Find("BodyPanel/Button").GetComponent<TextControl>();

        Utils_Transform.DeleteAllChild(horizontal);

        base.Refresh();
    }

    public void Open(Relics[] relicss, UnityAction<bool, GameObject,TextControl> OnSelect, UnityAction<SelectGroup> OnConfirm,UnityAction CallBack)
    {
        base.Open();
        // Refresh must run before the code below, because it assigns SelectGroup and empties the
        // row that new items are added to.
        Refresh();

        if (OnConfirm!=null)
        {
            this.OnConfirm = OnConfirm;
            this.OnSelect = OnSelect;
            // With OnConfirm set, selection changes go to OnElementSelect and OnSelectaEnough.
            // Without it, the group gets no callbacks, so confirmButtonState stays false and
            // confirming only leaves.
            SelectGroup.InitComponent(1,1, OnElementSelect, OnSelectaEnough);
        }
        else {
            SelectGroup.InitComponent(1, 1);
        }

        // A null CallBack keeps the one stored by an earlier open rather than clearing it.
        if(CallBack != null)
        {
            this.CallBack = CallBack;
        }

        // Each open starts in the "leave" state until the group reports enough selections.
        confirmButtonState = false;
        confirmButtonText.SetText("UI_Text_Leave");
        // Listener from an earlier open is removed before adding, so only one handler stays
        // attached.
        confirmButton.onClick.RemoveListener(OnConfirmEvent);
        confirmButton.onClick.AddListener(OnConfirmEvent);

        for (int i = 0; i < relicss.Length; i++)
        {
            GameObject g = SingletonComponent<PrefabManager>.Instance.GetItemSetRelics(Vector3.zero, Vector3.one, horizontal);
            g.GetComponent<Image>().raycastTarget = true;
            RelicsView relicsView = g.AddComponent<RelicsView>();
            relicsView.SetRelices(relicss[i]);
            g.GetComponent<TipViewHelper>().Init(GameFlow.Reward, (int)TipObjType.Relics, null, relicss[i]);

            SelectComponent element = g.AddComponent<SelectComponent>();
            element.OnSelected = relicsView.OnSelected;
            element.canDoubleClick = false;
            SelectGroup.AddElement(element);
        }
    }
    void OnElementSelect(bool state,GameObject selectGO)
    {
        // The selection state, the selected object and the confirm button's text control are
        // handed to OnSelect.
        OnSelect(state,selectGO, confirmButtonText);
    }

    void OnSelectaEnough(bool state)
    {
        confirmButtonState = state;
        // Only false resets the label; when state is true, the label is left as OnSelect set it.
        if (!state)
        {
            confirmButtonText.SetText("UI_Text_Leave");
        }
    }

    public void OnConfirmEvent()
    {
        if (confirmButtonState)
        {
            OnConfirm(SelectGroup);
            Close();
        }
        else
        {
            if (CallBack!=null)
            {
                CallBack();
            }
            Close();
        }
    }
    /// <summary>
    /// The tip is hidden before the base close.
    /// </summary>
    public override void Close()
    {
        TipView.HideTip();
        base.Close();
    }
}
