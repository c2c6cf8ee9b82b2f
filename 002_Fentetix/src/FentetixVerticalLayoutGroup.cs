/*
 * A vertical layout group that forwards each layout pass to the base class helpers, with axis 0
 * for horizontal and 1 for vertical and the flag true on every call.
 */
using UnityEngine;

[AddComponentMenu("Layout/Fentetix Vertical Layout Group", 151)]
public class FentetixVerticalLayoutGroup : FentetixHorizontalOrVerticalLayoutGroup
{
    protected FentetixVerticalLayoutGroup()
    {
    }

    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();
        this.CalcAlongAxis(0, true);
    }

    public override void CalculateLayoutInputVertical()
    {
        this.CalcAlongAxis(1, true);
    }

    public override void SetLayoutHorizontal()
    {
        this.SetChildrenAlongAxis(0, true);
    }

    public override void SetLayoutVertical()
    {
        this.SetChildrenAlongAxis(1, true);
    }
}
