/*
 * Sets a named Animator trigger on every assigned Animator when Unity reports a click
 * (OnMouseDown) or hover (OnMouseEnter) on this object's collider.
 */
using UnityEngine;

public class LaunchMultiAnimatorTrigger : MonoBehaviour {

    public string triggerClick;
    public string triggerHover;
    public Animator[] anim;

    void Awake()
    {

    }

    public void OnMouseDown()
    {
        // A null or empty trigger name does nothing, and null slots in anim are skipped.
        if (triggerClick != null && !triggerClick.Equals(string.Empty))
        {
            for (int i = 0; i < anim.Length; i++)
            {
                if (anim[i] != null)
                      anim[i].SetTrigger(triggerClick);
            }
        }
    }

    public void OnMouseEnter()
    {
        if (triggerHover != null && !triggerHover.Equals(string.Empty))
        {
            for (int i = 0; i < anim.Length; i++)
            {
                if (anim[i] != null)
                    anim[i].SetTrigger(triggerHover);
            }
        }
    }
}
