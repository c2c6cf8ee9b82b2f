/*
 * Snaps the scale to LowerBounds, then tweens it linearly to UpperBounds and back forever, taking
 * one second each way.
 */
using UnityEngine;
using DG.Tweening;
public class ScaleOverTimeHelper : MonoBehaviour
{
    public Vector3 LowerBounds;
    public Vector3 UpperBounds;
    public float Speed;

    Vector3 BoundsToTarget;
    Vector3 InitialScale;

    void Start()
    {
        transform.localScale = LowerBounds;
        transform.DOScale(UpperBounds, 1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }
}
