/*
 * Drives a set of DOTween animations as one group under a CanvasGroup that starts hidden and
 * non-interactive. Callers rebuild and play the tweens, and must turn input on separately through
 * EnableCGInteractive.
 */
using UnityEngine;
using DG.Tweening;

public class DOTweenAnimationCollection : MonoBehaviour
{
    public CanvasGroup RootCG;
    public DOTweenAnimation[] Animations;
    private void Awake()
    {
        RootCG.alpha = 0;
        DisableCGInteractive();
    }

    public void PlayAll()
    {
        for (int i = 0; i < Animations.Length; i++)
        {
            Animations[i].DOKill();
            Animations[i].CreateTween();
            Animations[i].DOPlay();
        }
    }

    public void ResetAll()
    {
        for (int i = 0; i < Animations.Length; i++)
        {
            // Rewinding before the kill puts targets back at their start values, so the rebuilt
            // tween restarts from its first frame.
            Animations[i].DORewind();
            Animations[i].DOKill();
            Animations[i].CreateTween();
            Animations[i].DORestart();
        }
    }

    public void DisableCGInteractive()
    {
        RootCG.interactable = false;
        RootCG.blocksRaycasts = false;
    }

    public void EnableCGInteractive()
    {
        RootCG.interactable = true;
        RootCG.blocksRaycasts = true;
    }
}
