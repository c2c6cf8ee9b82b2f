// Stand-in for DOTween (DG.Tweening): DOTween, DOVirtual and the fluent settings; a hidden driver advances tweens each frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenDriver driver;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(null, () => getter(), v => setter(v), endValue, duration,
                (a, b, e) => a + (b - a) * e, (a, b) => a + b, (a, b) => Math.Abs(b - a));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(null, () => getter(), v => setter(v), endValue, duration,
                (a, b, e) => (int)Math.Round(a + (b - a) * e), (a, b) => a + b, (a, b) => Math.Abs(b - a));
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        // Kills the live tweens whose target or id is `targetOrId`; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.killed || t.parent != null) continue;
                if (ReferenceEquals(t.target, targetOrId) || (t.id != null && t.id.Equals(targetOrId)))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        // One tween of a value: reads the start when it starts (after its delay), then sets lerp(start, end, eased progress).
        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, float> distance)
        {
            var t = new Tweener { target = target, duration = duration };
            t.setup = () =>
            {
                T from = get(), to = end;
                if (t.relative) to = add(from, end);
                if (t.isFrom) { T x = from; from = to; to = x; }
                if (t.speedBased) t.duration = t.duration > 0 ? distance(from, to) / t.duration : 0f;
                t.apply = e => set(lerp(from, to, e));
            };
            Add(t);
            return t;
        }

        internal static void Add(Tween t)
        {
            if (driver == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<TweenDriver>();
            }
            tweens.Add(t);
        }

        internal static void Tick(float dt, float unscaledDt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed || t.parent != null) continue;
                if (t.TargetGone)
                {
                    t.Kill();
                    continue;
                }
                try
                {
                    t.Advance(t.independentUpdate ? unscaledDt : dt);
                }
                catch (Exception e)
                {
                    Debug.LogError("DOTween: a tween failed and was killed: " + e);
                    t.Kill();
                }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    // Hidden per-frame driver, created on the first tween and kept across scene loads.
    internal class TweenDriver : MonoBehaviour
    {
        void Update() => DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            return DOTween.To(() => value, v => { value = v; onVirtualUpdate(v); }, to, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            t.speedBased = isSpeedBased;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }

        public static T Play<T>(this T t) where T : Tween { if (!t.killed) t.playing = true; return t; }

        public static void TogglePause(this Tween t) { if (!t.killed) t.playing = !t.playing; }
    }
}
