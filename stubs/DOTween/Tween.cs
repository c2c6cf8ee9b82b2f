// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence, one timeline each, advanced by DOTween's driver.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float easeOvershootOrAmplitude = 1.70158f;

        internal object id;
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool speedBased, relative, isFrom, independentUpdate, autoKill = true;
        internal TweenCallback onStart, onComplete;
        internal Sequence parent;

        internal bool playing = true, killed, completed;
        internal bool setupDone, started;
        internal float delayElapsed, elapsed;

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : delay + duration * loops;

        internal void EnsureSetup()
        {
            if (setupDone) return;
            setupDone = true;
            Setup();
        }

        internal virtual void Setup() { }

        // Shows the tween at `loop`, `pos` seconds into that loop.
        internal abstract void Render(int loop, float pos);

        internal abstract void RenderStart();

        // Root tweens: called by the driver every frame.
        internal void Advance(float dt)
        {
            if (!playing || killed) return;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            Goto(elapsed + dt);
        }

        // Moves to `t` seconds after the delay; fires OnStart, OnUpdate, OnComplete as they are reached.
        internal void Goto(float t)
        {
            EnsureSetup();
            if (!started)
            {
                started = true;
                onStart?.Invoke();
                if (killed) return;
            }
            bool done = duration <= 0 || (loops >= 0 && t >= duration * loops);
            int loop;
            float pos;
            if (done)
            {
                loop = Math.Max(loops - 1, 0);
                pos = duration;
                t = duration * Math.Max(loops, 1);
            }
            else
            {
                loop = (int)(t / duration);
                pos = t - loop * duration;
            }
            elapsed = t;
            Render(loop, pos);
            if (done && !completed && !killed)
            {
                completed = true;
                onComplete?.Invoke();
                if (autoKill && parent == null) Kill();
            }
        }

        internal float Progress(int loop, float pos)
        {
            float p = duration > 0 ? pos / duration : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            return EaseMath.Evaluate(ease, p, easeOvershootOrAmplitude);
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) Complete();
            killed = true;
            playing = false;
            OnKilled();
        }

        internal virtual void OnKilled() { }

        public void Complete()
        {
            if (killed || parent != null || loops < 0) return;
            delayElapsed = delay;
            Goto(float.PositiveInfinity);
        }

        internal void Rewind()
        {
            if (started) RenderStart();
            ResetTime();
            playing = false;
        }

        internal virtual void ResetTime()
        {
            delayElapsed = 0;
            elapsed = 0;
            completed = false;
        }

        internal void Restart()
        {
            Rewind();
            playing = true;
        }
    }

    public class Tweener : Tween
    {
        internal Action setup;
        internal Action<float> apply;

        internal override void Setup() => setup?.Invoke();

        internal override void Render(int loop, float pos)
        {
            // A destroyed target only skips the update here, and the tween keeps running to
            // completion. DOTween, in its default safe mode, kills a tween whose target has been
            // destroyed.
            if (!TargetGone) apply?.Invoke(Progress(loop, pos));
        }

        internal override void RenderStart()
        {
            if (!TargetGone) apply?.Invoke(Progress(0, 0));
        }
    }

    public class Sequence : Tween
    {
        class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastStart;
        int curLoop;
        float lastPos = -1f;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t) => Insert(duration, t);

        public Sequence Join(Tween t) => Insert(lastStart, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            t.parent = this;
            t.autoKill = false;
            Add(new Item { at = atPosition, tween = t });
            lastStart = atPosition;
            // This stub does not check for a nested tween with infinite loops, so such a tween
            // makes this sequence's duration infinite. DOTween does not let a tween loop
            // infinitely inside a sequence.
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            Add(new Item { at = duration, callback = callback });
            return this;
        }

        // Keeps items in timeline order; equal times keep the order they were added in.
        void Add(Item item)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].at > item.at) i--;
            items.Insert(i, item);
        }

        public Sequence PrependInterval(float interval)
        {
            foreach (var it in items) it.at += interval;
            lastStart += interval;
            duration += interval;
            return this;
        }

        internal override void Render(int loop, float pos)
        {
            if (loop != curLoop)
            {
                RenderRange(lastPos, duration);
                foreach (var it in items) it.tween?.ResetTime();
                lastPos = -1f;
                curLoop = loop;
            }
            RenderRange(lastPos, pos);
            lastPos = pos;
        }

        // Plays what lies between `from` (exclusive) and `to` on this loop, in timeline order.
        void RenderRange(float from, float to)
        {
            for (int i = 0; i < items.Count; i++)
            {
                var it = items[i];
                if (killed) return;
                if (it.callback != null)
                {
                    if (from < it.at && it.at <= to) it.callback();
                }
                else if (to >= it.at && !it.tween.completed && !it.tween.killed)
                {
                    float local = to - it.at - it.tween.delay;
                    if (it.at + it.tween.FullDuration <= to + 1e-4f) local = float.PositiveInfinity;
                    if (local >= 0) it.tween.Goto(local);
                }
            }
        }

        internal override void RenderStart()
        {
            for (int i = items.Count - 1; i >= 0; i--)
                if (items[i].tween != null && items[i].tween.started) items[i].tween.RenderStart();
        }

        internal override void ResetTime()
        {
            base.ResetTime();
            foreach (var it in items) it.tween?.ResetTime();
            curLoop = 0;
            lastPos = -1f;
        }

        internal override void OnKilled()
        {
            foreach (var it in items) it.tween?.Kill();
        }
    }

    internal static class EaseMath
    {
        const float HalfPi = (float)(Math.PI / 2);
        const float TwoPi = (float)(Math.PI * 2);

        internal static float Evaluate(Ease ease, float t, float s)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutCirc:
                    {
                        float u = t * 2f;
                        if (u < 1f) return -0.5f * ((float)Math.Sqrt(1f - u * u) - 1f);
                        u -= 2f;
                        return 0.5f * ((float)Math.Sqrt(Math.Max(0f, 1f - u * u)) + 1f);
                    }
                case Ease.OutElastic:
                    {
                        if (t <= 0f) return 0f;
                        if (t >= 1f) return 1f;
                        float period = 0.3f, amp = s, shift;
                        if (amp < 1f) { amp = 1f; shift = period / 4f; }
                        else shift = period / TwoPi * (float)Math.Asin(1f / amp);
                        return amp * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - shift) * TwoPi / period) + 1f;
                    }
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
                case Ease.InOutBack:
                    {
                        float k = s * 1.525f, u = t * 2f;
                        if (u < 1f) return 0.5f * (u * u * ((k + 1f) * u - k));
                        u -= 2f;
                        return 0.5f * (u * u * ((k + 1f) * u + k) + 2f);
                    }
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
            }
            // Any ease without a case above comes back as linear in this stub, whereas DOTween
            // evaluates each Ease value with its own curve.
            return t;
        }
    }
}
