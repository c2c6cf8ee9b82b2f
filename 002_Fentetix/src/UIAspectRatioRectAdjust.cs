/*
 * Applies one of two sets of RectTransform changes chosen in the inspector, one for narrow screens
 * and one for tablets, when the base class calls AdjustForNarrow or AdjustForTablet. Each property
 * in a set has its own toggle, and only toggled properties are written to RectToAdjust. Both sets
 * go through the same private helpers in the same order: scale, anchors, offsets, pivot, anchored
 * position.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class UIAspectRatioRectAdjust : UIAspectRatioAdjust {
    /// <summary>
    /// Every change is written here without a null check, so it must be assigned before any toggle
    /// is enabled; Reset fills it from this object when empty.
    /// </summary>
    public RectTransform RectToAdjust;

    [BoxGroup("Narrow Phone (eg: iphoneX) & Narrower Adjustments")]
    public bool narrow_ChangeScale;
    [BoxGroup("Narrow Phone (eg: iphoneX) & Narrower Adjustments")]
    [ShowIf("narrow_ChangeScale")]
    public float narrow_Scale = 1f;
    [BoxGroup("Narrow Phone (eg: iphoneX) & Narrower Adjustments")]
    public bool narrow_ChangeAnchors;
    [BoxGroup("Narrow Phone (eg: iphoneX) & Narrower Adjustments")]
    [ShowIf("narrow_ChangeAnchors")]
    public Rect narrow_Anchors;
    [BoxGroup("Narrow Phone (eg: iphoneX) & Narrower Adjustments")]
    public bool narrow_ChangeOffsets;
    [BoxGroup("Narrow Phone (eg: iphoneX) & Narrower Adjustments")]
    [ShowIf("narrow_ChangeOffsets")]
    public Rect narrow_Offsets;
    [BoxGroup("Narrow Phone (eg: iphoneX) & Narrower Adjustments")]
    public bool narrow_ChangePivot;
    [BoxGroup("Narrow Phone (eg: iphoneX) & Narrower Adjustments")]
    [ShowIf("narrow_ChangePivot")]
    public Vector2 narrow_Pivot;
    [BoxGroup("Narrow Phone (eg: iphoneX) & Narrower Adjustments")]
    public bool narrow_ChangeAnchoredPosition;
    [BoxGroup("Narrow Phone (eg: iphoneX) & Narrower Adjustments")]
    [ShowIf("narrow_ChangeAnchoredPosition")]
    public Vector2 narrow_AnchorPos;

    [BoxGroup("Tablet & Wider Adjustments")]
    public bool tablet_ChangeScale;
    [BoxGroup("Tablet & Wider Adjustments")]
    [ShowIf("tablet_ChangeScale")]
    public float tablet_Scale = 1f;
    [BoxGroup("Tablet & Wider Adjustments")]
    public bool tablet_ChangeAnchors;
    [BoxGroup("Tablet & Wider Adjustments")]
    [ShowIf("tablet_ChangeAnchors")]
    public Rect tablet_Anchors;
    [BoxGroup("Tablet & Wider Adjustments")]
    public bool tablet_ChangeOffsets;
    [BoxGroup("Tablet & Wider Adjustments")]
    [ShowIf("tablet_ChangeOffsets")]
    public Rect tablet_Offsets;
    [BoxGroup("Tablet & Wider Adjustments")]
    public bool tablet_ChangePivot;
    [BoxGroup("Tablet & Wider Adjustments")]
    [ShowIf("tablet_ChangePivot")]
    public Vector2 tablet_Pivot;
    [BoxGroup("Tablet & Wider Adjustments")]
    public bool tablet_ChangeAnchoredPosition;
    [BoxGroup("Tablet & Wider Adjustments")]
    [ShowIf("tablet_ChangeAnchoredPosition")]
    public Vector2 tablet_AnchorPos;

    private void Reset()
    {
        if (null == RectToAdjust)
        {
            RectToAdjust = GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// Offsets are written after anchors because they are measured from the anchors, so the
    /// configured offsets end up relative to the new anchors; the anchored position comes last, so
    /// it is the final position whatever the pivot step did.
    /// </summary>
    protected override void AdjustForNarrow()
    {
        if (narrow_ChangeScale)
        {
            ChangeScale(narrow_Scale);
        }

        if (narrow_ChangeAnchors)
        {
            ChangeAnchors(narrow_Anchors);
        }

        if (narrow_ChangeOffsets)
        {
            ChangeOffsets(narrow_Offsets);
        }

        if (narrow_ChangePivot)
        {
            ChangePivot(narrow_Pivot);
        }

        if (narrow_ChangeAnchoredPosition)
        {
            ChangeAnchoredPosition(narrow_AnchorPos);
        }
    }

    protected override void AdjustForTablet()
    {
        if (tablet_ChangeScale)
        {
            ChangeScale(tablet_Scale);
        }

        if (tablet_ChangeAnchors)
        {
            ChangeAnchors(tablet_Anchors);
        }

        if (tablet_ChangeOffsets)
        {
            ChangeOffsets(tablet_Offsets);
        }

        if (tablet_ChangePivot)
        {
            ChangePivot(tablet_Pivot);
        }

        if (tablet_ChangeAnchoredPosition)
        {
            ChangeAnchoredPosition(tablet_AnchorPos);
        }
    }

    /// <summary>
    /// Sets x, y and z scale to the same value, so a value of 1 restores the unscaled size.
    /// </summary>
    private void ChangeScale(float scale)
    {
        RectToAdjust.localScale = Vector3.one * scale;
    }

    /// <summary>
    /// A component of -1 keeps the current value; x and y feed anchorMin, width and height feed
    /// anchorMax. For example (-1, 0, 1, -1) keeps anchorMin.x and anchorMax.y, sets anchorMin.y to
    /// 0 and sets anchorMax.x to 1.
    /// </summary>
    private void ChangeAnchors(Rect anchors)
    {
        RectToAdjust.anchorMin = new Vector2(anchors.x != -1f ? anchors.x : RectToAdjust.anchorMin.x,
                                             anchors.y != -1f ? anchors.y : RectToAdjust.anchorMin.y);
        RectToAdjust.anchorMax = new Vector2(anchors.width != -1f ? anchors.width : RectToAdjust.anchorMax.x,
                                             anchors.height != -1f ? anchors.height : RectToAdjust.anchorMax.y);
    }

    /// <summary>
    /// Width and height are the left and bottom insets, x and y the right and top ones, negated
    /// because offsetMax points from the upper anchors outward; offsets (10, 20, 5, 0) give
    /// offsetMin (5, 0) and offsetMax (-10, -20). Unlike the anchors, -1 is not treated as keep.
    /// </summary>
    private void ChangeOffsets(Rect offsets)
    {
        RectToAdjust.offsetMin = new Vector2(offsets.width, offsets.height);
        RectToAdjust.offsetMax = new Vector2(-offsets.x, -offsets.y);
    }

    private void ChangePivot(Vector2 pivot)
    {
        RectToAdjust.pivot = new Vector2(pivot.x, pivot.y);
    }

    private void ChangeAnchoredPosition(Vector2 anchorPos)
    {
        RectToAdjust.anchoredPosition = new Vector2(anchorPos.x, anchorPos.y);
    }
}
