// Stand-in for DOTween (DG.Tweening): the DO... shortcuts on the Unity stand-in's components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly System.Random random = new System.Random();

        internal static Tweener V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return DOTween.Make(target, get, set, end, duration,
                (a, b, e) => a + (b - a) * e, (a, b) => a + b, (a, b) => Vector3.Distance(a, b));
        }

        static Tweener V2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration)
        {
            return DOTween.Make(target, get, set, end, duration,
                (a, b, e) => a + (b - a) * e, (a, b) => a + b, (a, b) => Vector2.Distance(a, b));
        }

        internal static Tweener F(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return DOTween.Make(target, get, set, end, duration,
                (a, b, e) => a + (b - a) * e, (a, b) => a + b, (a, b) => Math.Abs(b - a));
        }

        internal static Tweener C(object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            return DOTween.Make(target, get, set, end, duration,
                (a, b, e) => new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a),
                (a, b) => Math.Abs(b.a - a.a) + Math.Abs(b.r - a.r) + Math.Abs(b.g - a.g) + Math.Abs(b.b - a.b));
        }

        // Transform

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => V3(t, () => t.position, v => t.position = v, endValue, duration);

        /// <summary>
        /// `snapping` is ignored here and in every move, anchor and size shortcut in this stub,
        /// whereas DOTween rounds the tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => F(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, endValue, duration);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => F(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, duration);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => F(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => F(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform t, float endValue, float duration)
            => t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        // Fast takes each axis the short way round; FastBeyond360 turns through the whole difference.
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var tw = V3(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration);
            if (mode == RotateMode.Fast)
            {
                tw.setup = () =>
                {
                    Vector3 from = t.localEulerAngles;
                    Vector3 to = tw.relative ? from + endValue : endValue;
                    to = new Vector3(Near(from.x, to.x), Near(from.y, to.y), Near(from.z, to.z));
                    if (tw.isFrom) { var x = from; from = to; to = x; }
                    if (tw.speedBased) tw.duration = tw.duration > 0 ? Vector3.Distance(from, to) / tw.duration : 0f;
                    tw.apply = e => t.localEulerAngles = from + (to - from) * e;
                };
            }
            return tw;
        }

        static float Near(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return from + d;
        }

        // A tween that computes its own value from the eased progress; `prepare` runs when it starts and
        // returns the distance travelled (for SetSpeedBased).
        static Tweener Custom(object target, Func<float> prepare, Action<float> render, float duration)
        {
            var tw = DOTween.Make(target, () => 0f, render, 1f, duration, (a, b, e) => e, (a, b) => b, (a, b) => 1f);
            tw.setup = () =>
            {
                float distance = prepare();
                if (tw.speedBased) tw.duration = tw.duration > 0 ? distance / tw.duration : 0f;
                tw.apply = render;
            };
            return tw;
        }

        // Springs out by `punch` and back, `vibrato` swings; negative swings scaled by `elasticity`.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = Vector3.zero;
            return Custom(t, () => { start = t.localScale; return punch.magnitude; }, p =>
            {
                float w = (float)Math.Sin(p * Math.PI * Math.Max(1, vibrato)) * (1f - p);
                if (w < 0) w *= Mathf.Clamp01(elasticity);
                t.localScale = start + punch * w;
            }, duration).SetEase(Ease.Linear);
        }

        /// <summary>
        /// `randomness` and `snapping` are ignored: each offset here points in a fully random
        /// direction, whereas DOTween uses `randomness` to limit how far the shake direction varies
        /// and rounds positions when snapping is true.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
            => Shake(t, () => t.localPosition, v => t.localPosition = v, duration, strength, vibrato, fadeOut);

        /// <summary>
        /// `randomness` is ignored here as well, unlike DOTween, which uses it to limit how far the
        /// shake direction varies.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90f, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true)
            => Shake(t, () => t.localEulerAngles, v => t.localEulerAngles = v, duration, strength, vibrato, fadeOut);

        // Moves through random offsets around the start and comes back to it.
        static Tweener Shake(Transform t, Func<Vector3> get, Action<Vector3> set, float duration, float strength, int vibrato, bool fadeOut)
        {
            Vector3 start = Vector3.zero;
            Vector3[] points = null;
            return Custom(t, () =>
            {
                start = get();
                int n = Math.Max(1, (int)(vibrato * duration));
                points = new Vector3[n + 2];
                for (int i = 1; i <= n; i++)
                {
                    float fade = fadeOut ? 1f - (float)(i - 1) / n : 1f;
                    var dir = new Vector3((float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1);
                    points[i] = dir * (strength * fade);
                }
                return strength;
            }, p =>
            {
                float k = Mathf.Clamp01(p) * (points.Length - 1);
                int i = Math.Min((int)k, points.Length - 2);
                set(start + points[i] + (points[i + 1] - points[i]) * (k - i));
            }, duration).SetEase(Ease.Linear);
        }

        // Follows the waypoints from the current local position, at even speed along the curve.
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            Vector3[] pts = null;
            float[] cum = null;
            return Custom(t, () =>
            {
                pts = new Vector3[path.Length + 1];
                pts[0] = t.localPosition;
                Array.Copy(path, 0, pts, 1, path.Length);
                cum = new float[pts.Length];
                for (int i = 0; i < pts.Length - 1; i++)
                {
                    float l = 0;
                    Vector3 prev = pts[i];
                    for (int k = 1; k <= 10; k++)
                    {
                        Vector3 q = PathPoint(pts, i, k / 10f, pathType);
                        l += Vector3.Distance(prev, q);
                        prev = q;
                    }
                    cum[i + 1] = cum[i] + l;
                }
                return cum[cum.Length - 1];
            }, e =>
            {
                float len = Mathf.Clamp01(e) * cum[cum.Length - 1];
                int i = 0;
                while (i < cum.Length - 2 && cum[i + 1] < len) i++;
                float seg = cum[i + 1] - cum[i];
                t.localPosition = PathPoint(pts, i, seg > 0 ? (len - cum[i]) / seg : 1f, pathType);
            }, duration);
        }

        // Point `u` (0..1) of segment i..i+1; Catmull-Rom repeats the end points as outer controls.
        static Vector3 PathPoint(Vector3[] p, int i, float u, PathType type)
        {
            Vector3 p1 = p[i], p2 = p[Math.Min(i + 1, p.Length - 1)];
            if (type == PathType.Linear || p.Length < 2) return p1 + (p2 - p1) * u;
            Vector3 p0 = p[Math.Max(i - 1, 0)], p3 = p[Math.Min(i + 2, p.Length - 1)];
            float u2 = u * u, u3 = u2 * u;
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
        }

        // RectTransform

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
            => V2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration);

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
            => V2(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration);

        // Graphics and UI

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
            => F(g, () => g.alpha, a => g.alpha = a, endValue, duration);

        public static Tweener DOFade(this Image i, float endValue, float duration)
            => F(i, () => i.color.a, a => { var c = i.color; c.a = a; i.color = c; }, endValue, duration);

        public static Tweener DOColor(this Image i, Color endValue, float duration)
            => C(i, () => i.color, c => i.color = c, endValue, duration);

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration)
            => C(r, () => r.color, c => r.color = c, endValue, duration);

        public static Tweener DOFillAmount(this Image i, float endValue, float duration)
            => F(i, () => i.fillAmount, v => i.fillAmount = v, endValue, duration);

        public static Tweener DOValue(this Slider s, float endValue, float duration, bool snapping = false)
            => F(s, () => s.value, v => s.value = snapping ? (float)Math.Round(v) : v, endValue, duration);

        // Any component: kills the tweens that target it.
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
