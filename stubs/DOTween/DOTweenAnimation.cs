// Stand-in for DOTween Pro (DG.Tweening): DOTweenAnimation, a component that plays one configured tween on its GameObject.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType = DOTweenAnimationType.None;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public string id = "";
        public bool isRelative;
        public bool isFrom;
        public bool isIndependentUpdate;
        public bool autoPlay = true;
        public bool autoKill = true;
        public bool uniformScale;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);
        public UnityEvent onComplete = new UnityEvent();

        Tween tween;

        void Start()
        {
            if (tween == null) CreateTween();
        }

        // Builds the tween (paused unless autoPlay). None still runs for its duration and completes.
        public void CreateTween()
        {
            Transform tr = transform;
            Tweener t;
            switch (animationType)
            {
                case DOTweenAnimationType.Move: t = tr.DOMove(endValueV3, duration); break;
                case DOTweenAnimationType.LocalMove: t = tr.DOLocalMove(endValueV3, duration); break;
                case DOTweenAnimationType.Rotate:
                    t = ShortcutExtensions.V3(tr, () => tr.eulerAngles, v => tr.eulerAngles = v, endValueV3, duration);
                    break;
                case DOTweenAnimationType.LocalRotate: t = tr.DOLocalRotate(endValueV3, duration); break;
                case DOTweenAnimationType.Scale:
                    t = tr.DOScale(uniformScale ? new Vector3(endValueFloat, endValueFloat, endValueFloat) : endValueV3, duration);
                    break;
                case DOTweenAnimationType.Color: t = ColorTween(); break;
                case DOTweenAnimationType.Fade: t = FadeTween(); break;
                default: t = null; break;
            }
            if (t == null)
            {
                float v = 0f;
                t = DOTween.To(() => v, x => v = x, 1f, duration);
            }
            t.target = gameObject;
            t.delay = delay;
            t.ease = easeType;
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            t.relative = isRelative;
            t.isFrom = isFrom;
            t.independentUpdate = isIndependentUpdate;
            t.autoKill = autoKill;
            if (!string.IsNullOrEmpty(id)) t.id = id;
            t.onComplete = () => onComplete?.Invoke();
            if (isFrom)
            {
                t.EnsureSetup();
                t.RenderStart();
            }
            if (!autoPlay) t.playing = false;
            tween = t;
        }

        Tweener ColorTween()
        {
            var img = GetComponent<Image>();
            if (img != null) return img.DOColor(endValueColor, duration);
            var sr = GetComponent<SpriteRenderer>();
            return sr != null ? sr.DOColor(endValueColor, duration) : null;
        }

        Tweener FadeTween()
        {
            var cg = GetComponent<CanvasGroup>();
            if (cg != null) return cg.DOFade(endValueFloat, duration);
            var img = GetComponent<Image>();
            if (img != null) return img.DOFade(endValueFloat, duration);
            var sr = GetComponent<SpriteRenderer>();
            if (sr == null) return null;
            return ShortcutExtensions.F(sr, () => sr.color.a, a => { var c = sr.color; c.a = a; sr.color = c; }, endValueFloat, duration);
        }

        bool Live => tween != null && !tween.killed;

        public void DOPlay()
        {
            if (!Live) CreateTween();
            tween.playing = true;
        }

        public void DOPause()
        {
            if (Live) tween.playing = false;
        }

        public void DORewind()
        {
            if (Live) tween.Rewind();
        }

        public void DORestart(bool fromHere = false)
        {
            if (!Live) CreateTween();
            tween.Restart();
        }

        public void DOKill()
        {
            if (tween != null) tween.Kill();
            tween = null;
        }
    }
}
