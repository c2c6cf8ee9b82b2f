/*
 * Each frame, places the moon icon on its track from the moon manager's current interval and
 * progress. It rotates the icon by its horizontal place between MoonMin and MoonMax, moves the
 * line gradient with it, and moves the timer to the icon's left once the icon passes 60% of the
 * track. It also shows the time until MoonTickLocation.One.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;
using Sirenix.OdinInspector;

public class UIMoonTracker : MonoBehaviour
{
    public Vector2 MoonMin;

    public Vector2 MoonTick1;

    public Vector2 MoonTick2;

    public Vector2 MoonTick3;

    public Vector2 MoonMax;

    public Vector2 MoonRotationRange;

    public RectTransform MoonCycleRootRect;

    public RectTransform MoonRootRect;

    public RectTransform MoonImageRect;

    public RectTransform MoonLineGradient;

    public RectTransform MoonTimerRoot;

    public TextMeshProUGUI NextBeaconTimerText;

    /// <summary>
    /// Null until the first frame, which forces the timer to be placed once; after that it moves
    /// only when the side changes.
    /// </summary>
    private bool? moveMoonOnLeft;
    public float MoveMoonButtonXPosOffset = 120f;

    private void Update()
    {
        // Update Position
        int crazeTick = MoonManager.CurrentMoonInterval();
        float progress01 = MoonManager.PercentToNextMoonTick01();

        Vector2 startPos;
        Vector2 endPos;

        if (crazeTick == 0)
        {
            // Interval 0 covers two segments. Up to half progress it runs from MoonTick3 to
            // MoonMax; past half it restarts from MoonMin to MoonTick1. Example: 0.75 becomes
            // (0.75 - 0.5) * 2 = 0.5, halfway from MoonMin to MoonTick1, and 0.25 becomes 0.5,
            // halfway from MoonTick3 to MoonMax.
            if (progress01 > 0.5f)
            {
                startPos = MoonMin;
                endPos = MoonTick1;
                progress01 -= 0.5f;
                progress01 *= 2;
            }
            else
            {
                startPos = MoonTick3;
                endPos = MoonMax;
                progress01 = Mathf.Clamp01(progress01 * 2f);
            }
        }
        else if (crazeTick == 1)
        {
            startPos = MoonTick1;
            endPos = MoonTick2;
        }
        else if (crazeTick == 2)
        {
            startPos = MoonTick2;
            endPos = MoonTick3;
        }
        else
        {
            // Any other interval leaves the tracker untouched for this frame, timer text included.
            return;
        }

        // Update position of moon icon
        MoonRootRect.anchoredPosition = Vector2.Lerp(startPos, endPos, progress01);

        // Rotation follows the icon's x across the whole track, clamped to 0..1, not the progress
        // within the current segment.
        float progressMin01 = Mathf.Clamp01((MoonRootRect.anchoredPosition.x - MoonMin.x) / (MoonMax.x - MoonMin.x));

        // Update moon image rotation
        MoonImageRect.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(MoonRotationRange.x, MoonRotationRange.y, progressMin01));

        // Update gradient
        Vector2 lineGradPoint = Vector2.Lerp(startPos, endPos, progress01);
        // The gradient sits at the icon's position shifted 2 units to the right.
        lineGradPoint.x += 2;
        MoonLineGradient.anchoredPosition = lineGradPoint;



        // Example: MoonMin.x 0 and MoonMax.x 500 give a threshold of 300; past it the timer sits
        // at -MoveMoonButtonXPosOffset, otherwise at +MoveMoonButtonXPosOffset.
        float flippingOffset = MoonMin.x + ((MoonMax.x - MoonMin.x) * 0.6f);
        bool isFlipped = MoonRootRect.anchoredPosition.x > flippingOffset;
        if(isFlipped != moveMoonOnLeft || moveMoonOnLeft == null)
        {
            moveMoonOnLeft = isFlipped;
            if (moveMoonOnLeft.Value)
            {
                MoonTimerRoot.anchoredPosition = new Vector2(-MoveMoonButtonXPosOffset, 0);
            }
            else
            {
                MoonTimerRoot.anchoredPosition = new Vector2(MoveMoonButtonXPosOffset, 0);

            }
        }


        // Update timer text
        NextBeaconTimerText.text = UIUtility.SecondsToTimeCharString(MoonManager.GetSecondsToCrazeAvailable(MoonTickLocation.One), false, false, true);
    }
}
