using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Price button under a shop, tavern or event slot, with two looks: normal, and active while its slot
/// is selected. A click on the active look runs that state's ConfirmEvent.
/// </summary>
public class ItemButton : MonoBehaviour, IPointerClickHandler
{
    private ItemButtonState normalState;
    private ItemButtonState activeState;
    private bool isActive;

    public void InitItemButton(ItemButtonState normalState, ItemButtonState activeState)
    {
        this.normalState = normalState;
        this.activeState = activeState;
        SetActiveState(isActive);
    }

    public void SetActiveState(bool state)
    {
        isActive = state;
        ItemButtonState s = state ? activeState : normalState;
        LocalizationListener text = transform.Find("Text").GetComponent<LocalizationListener>();
        text.Key = s.text;
        text.SetColor(s.Color);
        // An empty name shows no background image.
        GetComponent<Image>().sprite = string.IsNullOrEmpty(s.BackGroundImageName) ? null : SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", s.BackGroundImageName);
        transform.localScale = s.needBig ? Vector3.one * 1.1f : Vector3.one;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isActive && activeState.ConfirmEvent != null)
        {
            activeState.ConfirmEvent();
        }
    }
}
