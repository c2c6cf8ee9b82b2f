/*
 * Sets an AspectRatioFitter to a ratio chosen for each case when the base class detects a narrow
 * or tablet screen; each case acts only when its toggle is on.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class UIAspectRatioFitterAdjust : UIAspectRatioAdjust
{
    public AspectRatioFitter FitterToAdjust;

    [BoxGroup(narrow_h, order: 0)]
    public bool narrow_ChangeRatio;

    [BoxGroup(tablet_h, order: 0)]
    public bool tablet_ChangeRatio;

    /// <summary>
    /// Shown in the inspector only while its toggle is set; otherwise the fitter keeps its own
    /// ratio.
    /// </summary>
    [BoxGroup(narrow_h, order: 0), ShowIf("narrow_ChangeRatio", true)]
    public float narrow_Ratio = 1.0f;

    [BoxGroup(tablet_h, order: 0), ShowIf("tablet_ChangeRatio", true)]
    public float tablet_Ratio = 1.0f;

    private void Reset()
    {
        // Reset runs when the component is added or reset in the editor, and picks up a fitter on
        // the same GameObject.
        if (FitterToAdjust == null)
            FitterToAdjust = GetComponent<AspectRatioFitter>();
    }

    protected override void AdjustForNarrow()
    {
        if (narrow_ChangeRatio)
            FitterToAdjust.aspectRatio = narrow_Ratio;
    }

    protected override void AdjustForTablet()
    {
        if (tablet_ChangeRatio)
            FitterToAdjust.aspectRatio = tablet_Ratio;
    }
}
