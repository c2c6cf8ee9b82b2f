/*
 * Drives a legacy Animation component from UnityEvents and animation events, and passes animation
 * events on to UnityEvents set in the inspector. Awake fills animationRef from the same GameObject
 * when it is empty, and each play method does nothing while it stays null.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimationHelper : MonoBehaviour {

    public Animation animationRef;
    public UnityEvent OnAnimationCompleteEvent;
    public UnityEvent[] OnAnimationEvents;

    private void Awake() {
        if (animationRef == null) {
            var tempAnimation = GetComponent<Animation>();
            if (tempAnimation != null) {
                animationRef = tempAnimation;
            }
        }
    }

    public void AddRandomOffset() {
        // Jumps the default clip's state to a random point between start and end, so copies of one
        // object don't animate in step.
        if (null != animationRef && null != animationRef.clip && null != animationRef[animationRef.clip.name]) {
            animationRef[animationRef.clip.name].normalizedTime = UnityEngine.Random.Range(0f, 1f);
        }
    }

    public void OnAnimationComplete() {
        OnAnimationCompleteEvent.Invoke();
    }

    public void OnAnimationEvent(int index) {
        // An index past the end of the array is ignored.
        if (OnAnimationEvents.Length > index) {
            OnAnimationEvents[index].Invoke();
        }
    }

    public void PlayAnimation(string animationName) {
        if (animationRef != null) {
            // StopAll halts every other clip on this component, while the Blend overloads fade
            // toward a clip without stopping the rest.
            animationRef.Play(animationName, PlayMode.StopAll);
        }
    }

    public void PlayAnimation(AnimationClip animationClip) {
        if (animationRef != null) {
            // Plays by the clip's name, so the clip must be on the component under that name.
            animationRef.Play(animationClip.name, PlayMode.StopAll);
        }
    }

    public void PlayAnimationBlend(string animationName) {
        if (animationRef != null) {
            animationRef.Blend(animationName);
        }
    }

    public void PlayAnimationBlend(AnimationClip animationClip) {
        if (animationRef != null) {
            animationRef.Blend(animationClip.name);
        }
    }
}
