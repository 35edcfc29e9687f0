// Stand-in for the Unity engine: Transform and RectTransform, the object hierarchy with names, paths,
// sibling order and positions (no rotation is composed: nothing is rendered).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public override Transform transform { get { return this; } }

        public Vector3 eulerAngles
        {
            // Angles are added axis by axis and never wrapped. Unity composes the parent and local
            // rotations as quaternions and reports each angle in 0 to 360, so results differ once
            // turns mix axes or pass 360.
            get { return parentValue == null ? localEulerAngles : parentValue.eulerAngles + localEulerAngles; }
            set { localEulerAngles = parentValue == null ? value : value - parentValue.eulerAngles; }
        }

        public Vector3 lossyScale
        {
            get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        /// <summary>
        /// Only position and lossyScale enter here, unlike Unity's TransformPoint, which also
        /// applies the transform's rotation.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, d = p - position;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentValue != null) t = t.parentValue;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        /// <summary>A placeholder grows the unnamed children its prefab holds up to index (named by their index).</summary>
        public Transform GetChild(int index)
        {
            while (index >= children.Count && gameObject.IsPlaceholder && !destroyed) Grow(children.Count.ToString());
            return children[index];
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            List<GameObject> before = Engine.ActiveSubtree(gameObject);
            Vector3 world = position;
            SetParentSilently(p);
            // Only position is restored. With worldPositionStays, Unity also adjusts local
            // rotation and scale so they stay the same in world space.
            if (worldPositionStays) position = world;
            Engine.Transition(before, gameObject);
        }

        internal void SetParentSilently(Transform p)
        {
            if (parentValue != null) parentValue.children.Remove(this);
            parentValue = p;
            if (p != null)
            {
                p.children.Add(this);
                if (p.gameObject.isAsset) gameObject.isAsset = true;
            }
        }

        /// <summary>
        /// A root object gives 0 here, and SetSiblingIndex leaves it where it is. In Unity, root
        /// objects keep an order within their scene.
        /// </summary>
        public int GetSiblingIndex() { return parentValue == null ? 0 : parentValue.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (parentValue == null) return;
            List<Transform> list = parentValue.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// <summary>Finds a descendant by path (inactive ones too). A placeholder grows what is missing.</summary>
        public Transform Find(string path)
        {
            Transform t = FindStrict(path);
            if (t != null || !gameObject.IsPlaceholder || destroyed) return t;
            t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.Child(part);
                t = next == null ? t.Grow(part) : next;
            }
            return t;
        }

        private Transform Grow(string childName)
        {
            var go = new GameObject(childName, true, true) { IsPlaceholder = true };
            ((RectTransform)go.transform).SpanParentWidth();
            go.transform.SetParentSilently(this);
            go.suspended = false;
            if (go.Live) Engine.Activate(go);
            return go.transform;
        }

        /// <summary>Finds a descendant by path without growing anything.</summary>
        public Transform FindStrict(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = part == ".." ? t.parentValue : t.Child(part);
                if (t == null) return null;
            }
            return t;
        }

        private Transform Child(string childName)
        {
            foreach (Transform c in children)
                if (c.name == childName) return c;
            return null;
        }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localScale = old.localScale;
            localEulerAngles = old.localEulerAngles;
            parentValue = old.parentValue;
            if (parentValue != null) parentValue.children[parentValue.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform c in children) c.parentValue = this;
            old.children.Clear();
            old.destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            // This is always localPosition's x and y. In Unity, anchoredPosition is the pivot's
            // offset from the anchor reference point, so it equals localPosition only when that
            // point lies at the parent's pivot.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>As Unity has it: sizeDelta plus the parent's size times the spread of the anchors.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (parentValue is RectTransform p)
                {
                    Rect r = p.rect;
                    size += new Vector2(r.width * (anchorMax.x - anchorMin.x), r.height * (anchorMax.y - anchorMin.y));
                }
                return new Rect(-size.x * pivot.x, -size.y * pivot.y, size.x, size.y);
            }
        }

        /// <summary>A placeholder has no prefab to lay it out: it spans its parent's width, as panels and list
        /// rows do, and keeps Unity's default height.</summary>
        internal void SpanParentWidth()
        {
            anchorMin = new Vector2(0, 0.5f);
            anchorMax = new Vector2(1, 0.5f);
            sizeDelta = new Vector2(0, 100);
        }

        internal void CopyFrom(RectTransform other)
        {
            sizeDelta = other.sizeDelta;
            anchorMin = other.anchorMin;
            anchorMax = other.anchorMax;
            pivot = other.pivot;
        }
    }
}
