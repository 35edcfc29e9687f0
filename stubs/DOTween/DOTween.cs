// Stand-in for DOTween (DG.Tweening): the tweens the game starts (DOMove, DOLocalMoveX/Y, DOTween.To) with
// SetDelay, OnUpdate, OnComplete and Kill. Each tween runs linearly over the engine's simulated frames,
// advanced by a hidden driver behaviour with Time.deltaTime; at its end it holds the end value and calls
// OnComplete once. A tween whose Transform was destroyed is dropped silently.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        internal TweenCallback onUpdate, onComplete;
        internal float delay;
        internal bool killed;
        private readonly Object target;
        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        private float elapsed;

        /// <summary>begin reads the start value when the delay is over and returns the setter for a 0..1 progress.</summary>
        internal Tween(Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            TweenDriver.Add(this);
        }

        /// <summary>Advances the tween; false once it is over (ended, killed or its target destroyed).</summary>
        internal bool Step(float dt)
        {
            if (killed || (!ReferenceEquals(target, null) && target == null)) return false;
            elapsed += dt;
            if (elapsed < delay) return true;
            if (apply == null) apply = begin();
            float p = duration > 0 ? Math.Min(1f, (elapsed - delay) / duration) : 1f;
            apply(p);
            onUpdate?.Invoke();
            if (killed) return false;
            if (p < 1f) return true;
            killed = true;
            onComplete?.Invoke();
            return false;
        }
    }

    public sealed class Tweener : Tween
    {
        internal Tweener(Object target, float duration, Func<Action<float>> begin) : base(target, duration, begin) { }
    }

    /// <summary>The hidden object that advances every live tween once a frame.</summary>
    internal sealed class TweenDriver : MonoBehaviour
    {
        private static TweenDriver instance;
        private readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenDriver>();
            }
            instance.tweens.Add(t);
        }

        private void Update()
        {
            foreach (Tween t in tweens.ToArray())
                if (!t.Step(Time.deltaTime)) tweens.Remove(t);
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                float from = getter();
                return p => setter(from + (endValue - from) * p);
            });
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return p => target.position = from + (endValue - from) * p;
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.localPosition.x;
                return p => { Vector3 v = target.localPosition; v.x = from + (endValue - from) * p; target.localPosition = v; };
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.localPosition.y;
                return p => { Vector3 v = target.localPosition; v.y = from + (endValue - from) * p; target.localPosition = v; };
            });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t) { t.killed = true; }
    }
}

// RelicsView imports these two namespaces and uses nothing from them; a namespace exists for another
// assembly only through a type declared in it.
namespace DG.Tweening.Plugins.Options { internal static class NamespaceMarker { } }

namespace DG.Tweening.Plugins.Core.PathCore { internal static class NamespaceMarker { } }
