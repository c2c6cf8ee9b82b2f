/*
 * Arranges children in a row by passing axis 0 (horizontal) or 1 (vertical), each with false, to
 * the base class's CalcAlongAxis and SetChildrenAlongAxis.
 */
using UnityEngine;

[AddComponentMenu("Layout/Fentetix Horizontal Layout Group", 150)]
public class FentetixHorizontalLayoutGroup : FentetixHorizontalOrVerticalLayoutGroup
{
    protected FentetixHorizontalLayoutGroup()
    {}
    
    public override void CalculateLayoutInputHorizontal()
    {
        // Only the horizontal input pass calls the base method before measuring.
        base.CalculateLayoutInputHorizontal();
        CalcAlongAxis(0, false);
    }

    public override void CalculateLayoutInputVertical()
    {
        CalcAlongAxis(1, false);
    }

    public override void SetLayoutHorizontal()
    {
        SetChildrenAlongAxis(0, false);
    }

    public override void SetLayoutVertical()
    {
        SetChildrenAlongAxis(1, false);
    }
}
