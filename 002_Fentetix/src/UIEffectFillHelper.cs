/*
 * Pulses the alpha of every enabled UIEffect through one static DOTween sequence, so all fills
 * blink in sync. Enabling adds the effect to a shared list and builds the sequence if none exists.
 * Disabling removes the effect and kills the sequence once the list is empty. A newly added effect
 * stays at zero alpha until the current cycle ends, then joins the next pulse.
 */
using Coffee.UIExtensions;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UIEffectFillHelper : MonoBehaviour
{
    public UIEffect uiEffect;
    public bool FillActive;

    private static Sequence _SharedFillTween = null;
    private static List<UIEffect> _SharedTweenSet = new List<UIEffect>();

    private static TweenCallback<float> _setEffectColors = (value) =>
    {
        // Destroyed effects compare equal to null in Unity. They are gathered first and removed
        // after the loop, because removing items during a foreach would throw.
        List<UIEffect> deadUIEffectsTOClean = new List<UIEffect>();
        foreach (var item in _SharedTweenSet)
        {
            if (item != null)
            {
                // Effects still waiting for the cycle to end are skipped, so they stay at alpha 0
                // instead of appearing in the middle of a pulse.
                if (!item.WaitforZeroAlpha)
                {
                    item.effectColor = new Color(item.effectColor.r, item.effectColor.g, item.effectColor.b, value);
                }
            }
            else
            {
                deadUIEffectsTOClean.Add(item);
            }
        }

        if (deadUIEffectsTOClean.Count > 0)
        {
            foreach (var item in deadUIEffectsTOClean)
            {
                _SharedTweenSet.Remove(item);
            }
        }
    };

    private static TweenCallback _resetWaitForZeros = () =>
    {
        foreach (var item in _SharedTweenSet)
        {
            if (item != null)
            {
                item.WaitforZeroAlpha = false;
            }
        }
    };

    private void Awake()
    {
        if (uiEffect == null)
        {
            uiEffect = GetComponent<UIEffect>();
        }
    }

    public void EnableFillTween()
    {
        // FillActive stops one helper from adding its effect to the shared list twice.
        if (!FillActive)
        {
            FillActive = true;
            uiEffect.WaitforZeroAlpha = true;
            uiEffect.effectColor = new Color(1f, 1f, 1f, 0f);
            uiEffect.enabled = true;
            AddToSharedTween(uiEffect);
        }
    }

    public void DisableFillTween()
    {
        if (FillActive)
        {
            FillActive = false;
            if (uiEffect != null)
            {
                uiEffect.enabled = false;
                uiEffect.WaitforZeroAlpha = false;
                RemoveFromSharedTween(uiEffect);
            }
        }
    }

    private static void AddToSharedTween(UIEffect effect)
    {
        _SharedTweenSet.Add(effect);
        if (_SharedFillTween == null)
        {
            _SharedFillTween = DOTween.Sequence();
            // One cycle is a 0.35 s wait, alpha 0 to 0.9 over 0.75 s, back to 0 over 0.75 s, then
            // the waiting flags are cleared. That is 1.85 s in all, and it repeats forever.
            _SharedFillTween.Append(DOVirtual.Float(0f, .9f, 0.75f, _setEffectColors).SetEase(Ease.InQuad));
            _SharedFillTween.Append(DOVirtual.Float(0.9f,0f,.75f,_setEffectColors).SetEase(Ease.OutQuad));
            _SharedFillTween.AppendCallback(_resetWaitForZeros);
            _SharedFillTween.PrependInterval(.35f);
            _SharedFillTween.SetLoops(-1, LoopType.Restart);
        }
    }

    private static void RemoveFromSharedTween(UIEffect effect)
    {
        _SharedTweenSet.Remove(effect);

        if (_SharedTweenSet.Count < 1)
        {
            if(_SharedFillTween != null)
            {
                _SharedFillTween.Kill();
                _SharedFillTween = null;
            }
        }
    }
}
