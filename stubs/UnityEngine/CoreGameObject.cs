// Stand-in for the Unity engine: GameObject, Component and Behaviour with Unity's lifecycle (Awake and
// OnEnable at once, Start before the first Update, OnDisable/OnDestroy), messages and tags. A placeholder
// object (an asset that is not shipped) grows the children and components asked of it, except that a UI object
// (under a Canvas) grows none of the game's scripts that its code attaches by hand to world objects (as it does
// a fighter's): no UI prefab holds one, so a check for one there finds none.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private Transform transformValue;
        internal bool activeSelfValue = true;
        internal bool isAsset;
        internal bool suspended;
        internal bool dontDestroy;
        internal HashSet<string> absent = new HashSet<string>();
        private static readonly HashSet<Type> worldScripts = new HashSet<Type>();

        /// <summary>True for a blank stand-in of an asset that is not shipped, and each child it grows.</summary>
        public bool IsPlaceholder { get; internal set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, false) { }

        public GameObject(string name, params Type[] components) : this(name, false, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool suspended, bool rect)
        {
            this.name = name;
            this.suspended = suspended;
            transformValue = rect ? new RectTransform() : new Transform();
            transformValue.gameObject = this;
            components.Add(transformValue);
            Engine.Register(this);
        }

        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset || suspended) return false;
                for (Transform t = transformValue; t != null; t = t.parentValue)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        internal bool Live { get { return !isAsset && !suspended && !destroyed; } }

        /// <summary>
        /// Any string is just compared with the stored tag and a mismatch gives false, unlike
        /// Unity, which logs an error when the tag is not defined in the project's tag list.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            List<GameObject> before = Engine.ActiveSubtree(this);
            activeSelfValue = value;
            Engine.Transition(before, this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) { return AddComponent(type, true); }

        private Component AddComponent(Type type, bool byHand)
        {
            Component c = AddComponentSilently(type);
            if (!Live) return c;
            if (byHand && type.Assembly != typeof(GameObject).Assembly && !InCanvas) worldScripts.Add(type);
            Engine.ComponentAdded(c);
            return c;
        }

        private bool InCanvas
        {
            get
            {
                for (Transform t = transformValue; t != null; t = t.parentValue)
                    if (t.gameObject.components.Any(c => c is Canvas)) return true;
                return false;
            }
        }

        internal Component AddComponentSilently(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(transformValue is RectTransform)) ReplaceTransform();
                return transformValue;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is MonoBehaviour) FillSerializedFields(c);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        // Unity's serializer never leaves a serialized string, array, list or [Serializable] class null.
        private static void FillSerializedFields(Component c)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(c) != null) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
        }

        private void ReplaceTransform()
        {
            var rect = new RectTransform();
            rect.gameObject = this;
            rect.TakeOver(transformValue);
            components[components.IndexOf(transformValue)] = rect;
            transformValue = rect;
        }

        internal void RemoveComponent(Component c) { components.Remove(c); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            // Unlike Unity, which returns null when no attached component matches, a placeholder
            // attaches and returns a new component of the asked type. This is skipped when the
            // type's name is in absent, the type is abstract or not a Component, or the type is a
            // game script once added by hand to a world object and this object sits under a
            // Canvas.
            if (IsPlaceholder && !absent.Contains(type.Name) && !destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract
                && !(worldScripts.Contains(type) && InCanvas))
                return AddComponent(type, false);
            return null;
        }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in Subtree(includeInactive))
                foreach (Component c in go.components)
                    if (c is T found) return found;
            // When nothing in the subtree matches, this falls back to GetComponent, so on a
            // placeholder the component is grown on this object instead of null coming back as in
            // Unity.
            return GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Subtree(includeInactive).SelectMany(go => go.components.OfType<T>()).ToArray();
        }

        internal IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (!includeInactive && !activeSelfValue && !isAsset) yield break;
            yield return this;
            foreach (Transform child in transformValue.children.ToList())
                foreach (GameObject go in child.gameObject.Subtree(includeInactive))
                    yield return go;
        }

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in Engine.Roots)
            {
                if (!root.activeSelfValue || root.name != parts[0]) continue;
                if (parts.Length == 1) return root;
                Transform t = root.transform.FindStrict(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            if (parts.Length == 1)
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
                    received |= Engine.CallMessage(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in Subtree(false).ToList())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                    received |= Engine.CallMessage(mb, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public virtual Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject != null ? gameObject.name : base.name; }
            set { if (gameObject != null) gameObject.name = value; else base.name = value; }
        }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { gameObject.BroadcastMessage(methodName, parameter); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy)
                    Engine.CallMessage(mb, value ? "OnEnable" : "OnDisable", null);
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }
    }
}
