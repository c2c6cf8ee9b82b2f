/*
 * Compares the screen's width-to-height ratio with two thresholds, on Awake or when called, and
 * lets subclasses adjust the layout for narrow phones or tablets.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIAspectRatioAdjust : MonoBehaviour
{
    protected const float NarrowAspectRatio = 0.4865f;
    protected const float TabletAspectRatio = 0.74f;

    protected const string narrow_h = "Narrow Phone (eg: iphoneX) & Narrower Adjustments";
    protected const string tablet_h = "Tablet & Wider Adjustments";

    public bool OnAwake = true;

    private void Awake()
    {
        if (OnAwake)
            CheckForAdjustment();
    }

    protected abstract void AdjustForNarrow();
    protected abstract void AdjustForTablet();

    public void CheckForAdjustment()
    {
        float currAspectRatio = (float)Screen.width / (float)Screen.height;

        // The ratio is width over height. A 1125x2436 screen gives about 0.462, which is at most
        // 0.4865, so it counts as narrow. A 1536x2048 screen gives 0.75, which counts as tablet.
        // Ratios between the two thresholds change nothing.
        if (currAspectRatio <= NarrowAspectRatio)
            AdjustForNarrow();
        else if (currAspectRatio >= TabletAspectRatio)
            AdjustForTablet();
    }
}
