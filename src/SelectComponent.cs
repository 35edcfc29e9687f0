/*
 * A clickable item with a selected flag. A pointer click sets the flag, either forced to true or
 * toggled, and then sends it to the owning SelectGroup, which decides the final state. Without a
 * group, the click goes to OnSelected, which by default just stores the state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SelectComponent: MonoBehaviour,IPointerClickHandler
{
    public SelectGroup selectGroup;
    public bool canDoubleClick;
    public bool selectState;
    public UnityAction<bool> OnSelected;

    void Awake()
	{
        // OnSelected is public and may be replaced by other code. The default just writes
        // selectState.
        OnSelected = DefaultOnSelected;
    }

    void OnValueChange(bool state)
    {
        // Restores the default if the callback was cleared, so the call below has a target.
        if (OnSelected == null)
            OnSelected = DefaultOnSelected;
        if (selectGroup != null)
        {
            selectGroup.OnSelected(state, this);
        }
        else
        {
            OnSelected(state);
        }
    }

    public void ChangeState(bool state)
    {
        selectState = state;
    }

    public void DefaultOnSelected(bool state)
    {
        ChangeState(state);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // With canDoubleClick, clicking an item that is already selected reports true again
        // instead of toggling it off.
        if (canDoubleClick)
            selectState = true;
        else
            selectState = !selectState;
        OnValueChange(selectState);
    }
}
