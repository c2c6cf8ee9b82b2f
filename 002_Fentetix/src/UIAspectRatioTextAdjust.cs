/*
 * Sets a TextMeshPro text's font size to the narrow or tablet value when the base class calls the
 * matching hook, but only if that case's toggle is on; otherwise the size stays as it is.
 */
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

public class UIAspectRatioTextAdjust : UIAspectRatioAdjust {
    public TextMeshProUGUI TextToAdjust;

    [BoxGroup("Narrow Phone (eg: iphoneX) & Narrower Adjustments")]
    public bool narrow_ChangeFontSize;
    [BoxGroup("Narrow Phone (eg: iphoneX) & Narrower Adjustments")]
    [ShowIf("narrow_ChangeFontSize")]
    public float narrow_FontSize = 12f;

    [BoxGroup("Tablet & Wider Adjustments")]
    public bool tablet_ChangeFontSize;
    [BoxGroup("Tablet & Wider Adjustments")]
    [ShowIf("tablet_ChangeFontSize")]
    public float tablet_FontSize = 12f;

    /// <summary>
    /// Runs when the component is added or reset in the editor and picks up a text on the same
    /// object if none is set.
    /// </summary>
    private void Reset()
    {
        if (null == TextToAdjust)
        {
            TextToAdjust = GetComponent<TextMeshProUGUI>();
        }
    }

    protected override void AdjustForNarrow()
    {
        if (narrow_ChangeFontSize)
        {
            TextToAdjust.fontSize = narrow_FontSize;
        }
    }

    protected override void AdjustForTablet()
    {
        if (tablet_ChangeFontSize)
        {
            TextToAdjust.fontSize = tablet_FontSize;
        }
    }
}
