// Stand-in for DOTween Pro (DG.Tweening): DOTweenAnimation, a component that plays one tween on its GameObject.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    // No data configures these components, so each plays a one-second tween that only runs and completes.
    public class DOTweenAnimation : MonoBehaviour
    {
        public UnityEvent onComplete = new UnityEvent();

        Tween tween;

        void Start()
        {
            if (tween == null) CreateTween();
        }

        public void CreateTween()
        {
            float v = 0f;
            Tweener t = DOTween.To(() => v, x => v = x, 1f, 1f);
            t.target = gameObject;
            t.onComplete = () => onComplete.Invoke();
            tween = t;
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
