// Stand-in for Unity's UI event system (UnityEngine.EventSystems): the scene's EventSystem, pointer event
// data, raycast results and the pointer and drag handler interfaces. Nothing reads a real pointer here: the
// text player (TextPlayer.cs) says which object the pointer is over and delivers the events.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerDrag { get; set; }
        public GameObject pointerEnter { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        /// <summary>The object under the pointer (set by the text player); raycasts hit it.</summary>
        internal static GameObject pointerTarget;

        /// <summary>The first enabled EventSystem.</summary>
        public static EventSystem current { get { return systems.Count > 0 ? systems[0] : null; } }

        private void OnEnable() { systems.Add(this); }
        private void OnDisable() { systems.Remove(this); }

        /// <summary>True when the pointer is over an object a GraphicRaycaster hits.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            var hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this), hits);
            return hits.Count > 0;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (GraphicRaycaster r in FindObjectsOfType<GraphicRaycaster>()) r.Raycast(eventData, raycastResults);
        }

        /// <summary>The nearest enabled T on t or its parents (GetComponents: a placeholder grows nothing).</summary>
        internal static T Up<T>(Transform t) where T : class
        {
            for (; t != null; t = t.parent)
                foreach (T c in t.gameObject.GetComponents<T>())
                    if (!(c is Behaviour b) || b.isActiveAndEnabled) return c;
            return null;
        }
    }
}
