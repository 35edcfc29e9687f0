// Stand-in for the Unity engine: UnityEngine.Object, with Unity's null (a destroyed object equals null),
// finding, instantiating and destroying objects. Written for headless runs; it renders nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        private readonly int instanceId = ++nextId;
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID() { return instanceId; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // ---- destroying ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // allowDestroyingAssets is ignored, so an asset is destroyed as well, unlike Unity,
            // which refuses to destroy an asset unless that flag is true.
            if (IsNull(obj)) return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The mark goes on the root of the target's hierarchy, unlike Unity, which applies
            // DontDestroyOnLoad only to root objects and warns for a child.
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        // ---- finding ----
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        // ---- instantiating ----
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, false); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, null, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, null, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The rotation argument is not used, here and in the two overloads below, so the copy
            // keeps the original's local rotation, unlike Unity, which gives the copy the passed
            // rotation.
            return (T)Clone(original, null, position, true);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, position, true);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Clone(original, parent, position, true);
        }

        private static Object Clone(Object original, Transform parent, Vector3? position, bool worldPositionStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Unity would return a new copy of such an object, but here the same instance comes
            // back, so changes made through the result also show on the original.
            if (source == null) return original; // assets (sprites, clips) are shared, as nothing renders them
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParentSilently(parent);
            if (position.HasValue) copy.transform.position = position.Value;
            else if (parent != null && !worldPositionStays) { } // local values were copied as they are
            foreach (var pair in map) CopyFields(pair.Key, pair.Value, map);
            Engine.Activate(copy);
            return original is GameObject ? copy : map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, suspended: true, rect: source.transform is RectTransform);
            copy.IsPlaceholder = source.IsPlaceholder;
            copy.absent = source.absent;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelf;
            map[source] = copy;
            Transform st = source.transform, ct = copy.transform;
            ct.localPosition = st.localPosition;
            ct.localScale = st.localScale;
            ct.localEulerAngles = st.localEulerAngles;
            if (st is RectTransform sr) ((RectTransform)ct).CopyFrom(sr);
            map[st] = ct;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = copy.AddComponentSilently(c.GetType());
                if (c is Behaviour b) ((Behaviour)cc).enabledValue = b.enabled;
                map[c] = cc;
            }
            foreach (Transform child in st.children.ToList())
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParentSilently(ct);
            }
            return copy;
        }

        // Unity copies serialized state: public fields and [SerializeField] fields. References into the
        // copied hierarchy are pointed at the copies.
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is GameObject || from is Transform) return;
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine" && t.Name is "Behaviour" or "MonoBehaviour") continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object v = f.GetValue(from);
                    if (v is Object o && !ReferenceEquals(o, null) && map.TryGetValue(o, out Object mapped)) v = mapped;
                    f.SetValue(to, v);
                }
            }
        }
    }
}
