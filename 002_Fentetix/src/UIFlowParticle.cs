/*
 * Moves a pooled UI particle from one rect to another, then shrinks it and hands it back to
 * M8.PoolController. Both methods place it on start's pivot and reparent it under end while
 * keeping its world position, so tweening to local zero lands on end's pivot. One path is
 * straight; the other curves through a random point near the start.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UIFlowParticle : MonoBehaviour
{
    public RectTransform rectTransform;
    public Image icon;

    public void TranslateFromTo(RectTransform start, RectTransform end, FlowParticleOptions options)
    {
        rectTransform.SetParent(start);
        rectTransform.localPosition = Vector3.zero;

        // The world position is captured before reparenting and restored after, so the jump to
        // end's hierarchy does not move the particle on screen.
        Vector3 origPosition = rectTransform.position;
        rectTransform.SetParent(end);
        rectTransform.position = origPosition;

        float speed = options.moveSpeed;

        // SetSpeedBased makes moveSpeed a speed instead of a duration; OutBack's overshoot is
        // taken from options through the returned tween's property.
        rectTransform.DOLocalMove(Vector3.zero, speed)
            .SetEase(Ease.OutBack)
            .SetSpeedBased()
            .OnComplete(() =>
            {
                // Once it arrives, the particle scales to zero over 0.5 s with InBack and is then
                // released to the pool.
                rectTransform.DOScale(0, .5f)
                .SetEase(Ease.InBack)
                .OnComplete(() =>
                {
                    M8.PoolController.ReleaseAuto(transform);
                });
            })
            .easeOvershootOrAmplitude = options.overShootFactor;
    }

    public void TranslateFromToBezier(RectTransform start, RectTransform end, FlowParticleOptions options, float radius)
    {
        rectTransform.SetParent(start);
        rectTransform.localPosition = Vector3.zero;

        Vector3 origPosition = rectTransform.position;
        // A random offset within radius, flattened to z = 0, is added to the particle's local
        // start to make the curve's waypoint. Example: radius 100 and a start at local (-300, 0)
        // gives a waypoint within 100 units of (-300, 0) before the path ends at zero.
        Vector3 pos = radius * Random.insideUnitSphere;
        pos.z = 0;
        rectTransform.SetParent(end);
        rectTransform.position = origPosition;

        float speed = options.moveSpeed;

        Vector3 upVector = rectTransform.localPosition + pos;
        rectTransform.DOLocalPath(new Vector3[] { upVector, Vector3.zero }, speed, PathType.CatmullRom)
            .SetEase(Ease.OutBack)
            .SetSpeedBased()
            .OnComplete(() =>
            {
                rectTransform.DOScale(0, .5f)
                .SetEase(Ease.InBack)
                .OnComplete(() =>
                {
                    M8.PoolController.ReleaseAuto(transform);
                });
            })
            .easeOvershootOrAmplitude = options.overShootFactor;
    }

}
