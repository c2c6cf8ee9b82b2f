/*
 * Plays a named Spine animation on the assigned SkeletonAnimation, using the layer and loop flag
 * set on the component.
 */
using UnityEngine;
using Spine.Unity;

public class SpineAnimationHelper : MonoBehaviour
{
    public SkeletonAnimation SkeletonAnimationInstance;

    public bool ShouldLoop;
    public int AnimationLayer;

    public void PlayAnimationString(string animationToPlay)
    {
        SkeletonAnimationInstance.AnimationState.SetAnimation(AnimationLayer, animationToPlay, ShouldLoop);
    }
}
