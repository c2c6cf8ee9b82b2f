/*
 * Plays Animator states by name, from events or from an Odin inspector button.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class AnimatorHelper : MonoBehaviour {

    public Animator AnimatorInstance;
    public string debugAnimationString;

    public void StartAnimation(string animatorState) {
        // Layer -1 with normalized time 0 restarts the state from its beginning even if it is
        // already playing.
        AnimatorInstance.Play(animatorState, -1, 0f);
    }

    [Button("Debug Animation Play")]
    public void DebugAnimation() {
        AnimatorInstance.Play(debugAnimationString);
    }
}
