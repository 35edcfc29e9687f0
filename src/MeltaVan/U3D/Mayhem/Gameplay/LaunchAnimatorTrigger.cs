/*
 * Sets a named trigger on one Animator when this object's collider is clicked or hovered.
 */
using UnityEngine;

namespace MeltaVan.U3D.Mayhem.Gameplay
{
    public class LaunchAnimatorTrigger : MonoBehaviour {

        public string triggerClick;
        public string triggerHover;
        public Animator anim;

        void Awake()
        {
            // Falls back to the Animator on this same GameObject when none was assigned.
            if (anim == null)
            {
                anim = GetComponent<Animator>();
            }
        }

        public void OnMouseDown()
        {
            // A null or empty trigger name skips the call.
            if (triggerClick != null && !triggerClick.Equals(string.Empty))
            {
                anim.SetTrigger(triggerClick);
            }
        }

        public void OnMouseEnter()
        {
            if (triggerHover != null && !triggerHover.Equals(string.Empty))
            {
                anim.SetTrigger(triggerHover);
            }
        }
    }
}
