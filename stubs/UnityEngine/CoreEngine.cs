// Stand-in for the Unity engine: the scene's object list and the frame loop on simulated time (each frame
// advances Time.time by a fixed step, so a run is the same every time and waits cost no real time).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Each frame lasts exactly FrameStep here, unlike Unity, where deltaTime is the measured
        /// length of the last frame, so code that scales movement or timers by it sees the same
        /// value on every call.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameStep; } }
        public static int frameCount { get; internal set; }
    }

    public static class Engine
    {
        /// <summary>Simulated seconds one frame lasts.</summary>
        public const float FrameStep = 1f / 30f;

        private static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Raised at the end of each frame (Input clears the keys pressed in it).</summary>
        public static event Action FrameEnded;

        /// <summary>The scene's root objects, in creation order.</summary>
        public static IEnumerable<GameObject> Roots
        {
            get { return scene.Where(g => g.transform.parentValue == null && g.Live).ToList(); }
        }

        internal static IEnumerable<GameObject> SceneObjects() { return scene.Where(g => g.Live).ToList(); }

        internal static void Register(GameObject go) { scene.Add(go); }

        /// <summary>A blank stand-in for a prefab that is not shipped: not in the scene until instantiated.</summary>
        public static GameObject CreatePlaceholder(string name)
        {
            var go = new GameObject(name, true, true) { IsPlaceholder = true, isAsset = true };
            ((RectTransform)go.transform).SpanParentWidth();
            go.suspended = false;
            return go;
        }

        // ---- the frame loop ----
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Time.frameCount++;
            // A frame sends only Start, Update and LateUpdate and runs coroutines, invokes and the
            // destroy queue, unlike Unity, which also runs FixedUpdate and physics and renders
            // each frame.
            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && mb.enabledValue && Alive(mb)) { mb.started = true; CallMessage(mb, "Start", null); }
            foreach (MonoBehaviour mb in live)
                if (mb.started && Alive(mb)) CallMessage(mb, "Update", null);
            RunCoroutines(false);
            RunInvokes();
            foreach (MonoBehaviour mb in live)
                if (mb.started && Alive(mb)) CallMessage(mb, "LateUpdate", null);
            RunCoroutines(true);
            RunDestroyQueue();
            FrameEnded?.Invoke();
        }

        /// <summary>Runs frames until the given simulated seconds have passed.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameStep - 0.001));
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Destroys every object, the kept ones too (a test's fresh start); assets stay loaded, as in a new scene.</summary>
        public static void Reset()
        {
            foreach (GameObject go in scene.Where(g => g.transform.parentValue == null && !g.destroyed && !g.isAsset).ToList())
                DestroyNow(go);
            scene.Clear();
            destroyQueue.Clear();
        }

        private static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.enabledValue && mb.gameObject.activeInHierarchy; }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    list.AddRange(go.components.OfType<MonoBehaviour>());
            return list;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    foreach (Coroutine c in mb.coroutines.ToList())
                    {
                        if (c.done || mb.destroyed || !go.activeInHierarchy || !c.Ready(endOfFrame)) continue;
                        c.Step();
                    }
                    mb.coroutines.RemoveAll(c => c.done);
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                foreach (var due in mb.invokes.Where(i => i.Value <= Time.time).ToList())
                {
                    mb.invokes.Remove(due);
                    if (!mb.destroyed) CallMessage(mb, due.Key, null);
                }
            }
        }

        // ---- messages ----
        private static MethodInfo FindMethod(Type type, string name)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
                methods[(type, name)] = m;
                return m;
            }
        }

        /// <summary>Calls a Unity message (or SendMessage target) if the behaviour has it; exceptions are logged.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is System.Collections.IEnumerator routine && !mb.destroyed) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
            return true;
        }

        // ---- activation ----
        internal static List<GameObject> ActiveSubtree(GameObject root)
        {
            return root.Subtree(true).Where(g => g.activeInHierarchy).ToList();
        }

        /// <summary>Runs OnEnable/OnDisable for the objects under root whose active state changed.</summary>
        internal static void Transition(List<GameObject> before, GameObject root)
        {
            if (!root.Live) return;
            List<GameObject> now = root.Subtree(true).ToList();
            foreach (GameObject go in now)
            {
                bool was = before.Contains(go), isActive = go.activeInHierarchy;
                if (was == isActive) continue;
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.destroyed) continue;
                    if (isActive) Wake(mb);
                    else
                    {
                        if (mb.enabledValue) CallMessage(mb, "OnDisable", null);
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; CallMessage(mb, "Awake", null); }
            if (mb.enabledValue && !mb.destroyed && mb.gameObject.activeInHierarchy) CallMessage(mb, "OnEnable", null);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        /// <summary>Brings a newly built (instantiated or grown) hierarchy to life.</summary>
        internal static void Activate(GameObject root)
        {
            foreach (GameObject go in root.Subtree(true).ToList()) go.suspended = false;
            if (root.isAsset) return;
            foreach (GameObject go in root.Subtree(true).ToList())
                if (go.activeInHierarchy)
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                        if (!mb.destroyed) Wake(mb);
        }

        // ---- destroying ----
        internal static void ScheduleDestroy(Object obj, float at) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, at)); }

        private static void RunDestroyQueue()
        {
            foreach (var due in destroyQueue.Where(d => d.Value <= Time.time).ToList())
            {
                destroyQueue.Remove(due);
                if (due.Key) DestroyNow(due.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                List<GameObject> tree = go.Subtree(true).ToList();
                foreach (GameObject g in tree)
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                        if (mb.enabledValue && g.activeInHierarchy && !mb.destroyed) CallMessage(mb, "OnDisable", null);
                // An object that an OnDestroy moved out of the tree (a pooled card taken back) lives on.
                foreach (GameObject g in tree)
                    if (Under(g, go))
                        foreach (Component c in g.components.ToList()) DestroyComponent(c);
                foreach (GameObject g in go.Subtree(true).ToList()) { g.destroyed = true; scene.Remove(g); }
                go.transform.SetParentSilently(null);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.enabledValue && c.gameObject.activeInHierarchy) CallMessage(mb, "OnDisable", null);
                DestroyComponent(c);
                c.gameObject.RemoveComponent(c);
            }
            else obj.destroyed = true;
        }

        private static bool Under(GameObject g, GameObject root)
        {
            for (Transform t = g.transform; !ReferenceEquals(t, null); t = t.parent)
                if (ReferenceEquals(t, root.transform)) return true;
            return false;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.awoken) CallMessage(mb, "OnDestroy", null);
            }
            c.destroyed = true;
        }
    }
}
