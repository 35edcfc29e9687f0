/*
 * Keeps a set of SelectComponents and decides which are selected. A selection beyond
 * maxSelectCount evicts the oldest pick. The group reports whether limitSelectCount has been
 * reached and clears the items that are not selected. LateUpdate clears the whole selection when a
 * pointer release happens in a frame without an element click. It relies on clicks setting clicked
 * before LateUpdate runs.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SelectGroup: MonoBehaviour
{
    public List<SelectComponent> selectElememts;
    public List<SelectComponent> selectedList;
    private UnityAction<bool, GameObject> OnElementSelected;
    private UnityAction<bool> OnSelectEnough;
    
    /// <summary>
    /// Set by OnSelected and reset in every LateUpdate, so it covers one frame only.
    /// </summary>
    bool clicked = false;
    private int limitSelectCount = 1;
    private int maxSelectCount = 1;

    private bool allowUnselectAll = true;
    /// <summary>
    /// Overload that allows clearing the whole selection, with defaults of a single pick and a
    /// threshold of one.
    /// </summary>
    public void InitComponent(int maxSelectCount = 1, int limitSelectCount = 1, UnityAction<bool, GameObject> OnElementSelected = null, UnityAction<bool> OnSelectEnough = null)
    {
        InitComponent(true, maxSelectCount, limitSelectCount, OnElementSelected, OnSelectEnough);
    }
    public void InitComponent(bool allowUnselectAll, int maxSelectCount, int limitSelectCount, UnityAction<bool, GameObject> OnElementSelected, UnityAction<bool> OnSelectEnough)
    {
        // Both lists are replaced here, so InitComponent has to run before AddElement or it drops
        // elements added earlier.
        selectElememts = new List<SelectComponent>();
        selectedList = new List<SelectComponent>();
        this.limitSelectCount = limitSelectCount;
        this.maxSelectCount = maxSelectCount;
        this.OnElementSelected = OnElementSelected;
        this.OnSelectEnough = OnSelectEnough;
        this.allowUnselectAll = allowUnselectAll;
    }

    public void AddElement(SelectComponent sc)
    {
        if (!selectElememts.Contains(sc))
            selectElememts.Add(sc);
        // Links the component back so that its clicks are routed through this group.
        sc.selectGroup = this;
    }
    public void RemoveElement(SelectComponent sc)
    {
        if (selectElememts.Contains(sc))
            selectElememts.Remove(sc);
    }

    public void OnSelected(bool state, SelectComponent sc)
    {
      
        if (state)
        {
            // maxSelectCount must be at least 1, because with 0 this reads index 0 of an empty
            // list. Example: max 2 with A and B selected, then clicking C evicts A, leaving B and
            // C.
            if (selectedList.Count >= maxSelectCount)
            {
                // The evicted item's own callback is called directly, not this method, so the
                // element-selected and enough callbacks do not fire for it.
                selectedList[0].OnSelected(false);
                selectedList.Remove(selectedList[0]);
            }
            selectedList.Add(sc);
            sc.OnSelected(true);
            sc.selectState = true;
        }
        else
        {
            selectedList.Remove(sc);
            sc.OnSelected(false);
            sc.selectState = false;
        }
        if (OnElementSelected != null)
            OnElementSelected(state, sc.gameObject);
        if (OnSelectEnough != null)
            OnSelectEnough(selectedList.Count >= limitSelectCount);
        // Forces every element that is not in selectedList to the off state, which keeps the
        // visuals in line with the list after an eviction.
        for (int i = 0; i < selectElememts.Count; i++)
        {
            if (selectElememts[i] != null && !isNeedSelect(selectElememts[i]))
            {
                selectElememts[i].OnSelected(false);
                selectElememts[i].selectState = false;
            }
        }
        clicked = true;
    }

    public void UnselectAll()
    {
        // When this is false, explicit calls do nothing and neither do taps outside the elements.
        if (allowUnselectAll)
        {
            for (int i = 0; i < selectElememts.Count; i++)
            {
                if (selectElememts[i] != null && isNeedSelect(selectElememts[i]))
                {
                    // Each call removes the item from selectedList and fires the callbacks. Only
                    // selectedList changes, not selectElememts, so the loop index stays valid.
                    OnSelected(false, selectElememts[i]);
                }
            }
        }
    }

    public bool isNeedSelect(SelectComponent sc)
    {
        return selectedList.Contains(sc);
    }

	void LateUpdate()
	{
		// A release that follows an element click in the same frame is skipped, because the click
		// has set clicked to true.
		if (InputHelper.MouseUpOrTouchPoint() && !clicked) 
		{
			UnselectAll ();
		}
		clicked = false;
    }
}
