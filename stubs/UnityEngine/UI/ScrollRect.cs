// Stand-in for Unity's UI scroll view, layout groups and raycaster (UnityEngine.UI), and Canvas and
// CanvasGroup (UnityEngine). No layout is computed; the scroll view moves its content and reports it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Inertia = true;
        private Vector2 lastPosition;

        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();
        /// <summary>A placeholder's scroll view has the children Unity makes a Scroll View with: Viewport/Content.</summary>
        public RectTransform content
        {
            get { return m_Content != null || !gameObject.IsPlaceholder ? m_Content : m_Content = transform.Find("Viewport/Content") as RectTransform; }
            set { m_Content = value; }
        }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }

        // How far the content (top-left anchored) reaches past the view.
        private Vector2 Hidden { get { return content.rect.size - ((RectTransform)transform).rect.size; } }

        /// <summary>1 with the content's top in view, 0 with its bottom.</summary>
        public float verticalNormalizedPosition
        {
            get { return content == null || Hidden.y <= 0 ? 1f : 1f - content.anchoredPosition.y / Hidden.y; }
            set
            {
                if (content == null) return;
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, (1f - value) * Math.Max(Hidden.y, 0f));
            }
        }

        // The content moved this frame: tell the listeners, as the scroll view does in LateUpdate.
        private void LateUpdate()
        {
            if (content == null || content.anchoredPosition == lastPosition) return;
            lastPosition = content.anchoredPosition;
            float x = Hidden.x <= 0 ? 0f : -lastPosition.x / Hidden.x;
            onValueChanged.Invoke(new Vector2(x, verticalNormalizedPosition));
        }
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float m_Spacing;
        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] private Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] private Vector2 m_Spacing;
        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    /// <summary>Hits the object under the pointer when it belongs to this raycaster's canvas and nothing blocks it.</summary>
    public class GraphicRaycaster : UIBehaviour
    {
        public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            GameObject go = EventSystem.pointerTarget;
            if (go == null || !go.activeInHierarchy || !isActiveAndEnabled) return;
            if (EventSystem.Up<GraphicRaycaster>(go.transform) != this) return;
            if (!CanvasGroup.Allows(go.transform, g => g.blocksRaycasts) || go.GetComponents<Graphic>().Any(g => !g.raycastTarget)) return;
            resultAppendList.Add(new RaycastResult { gameObject = go });
        }
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }

        /// <summary>False when an enabled group on t or above fails the test.</summary>
        internal static bool Allows(Transform t, Func<CanvasGroup, bool> test)
        {
            for (; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                    if (g.enabled && !test(g)) return false;
            return true;
        }
    }
}
