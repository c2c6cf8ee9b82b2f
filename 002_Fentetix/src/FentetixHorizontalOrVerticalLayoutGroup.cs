/*
 * CalcAlongAxis stores the group's own min, preferred and flexible size per axis through
 * SetLayoutInputForAxis. SetChildrenAlongAxis reads those totals back through GetTotal*Size, so
 * CalcAlongAxis must have run for the same axis first. Both methods read each child's sizes
 * through GetChildSizes, which applies the control and force-expand flags. PlaceChild then either
 * sizes a child or only positions it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared base of FentetixHorizontalLayoutGroup and FentetixVerticalLayoutGroup: children are stacked
/// along one axis with spacing and centred/aligned on the other. Axis 0 is horizontal, 1 vertical;
/// isVertical says which axis is the stacking one.
/// </summary>
public abstract class FentetixHorizontalOrVerticalLayoutGroup : LayoutGroup
{
	[SerializeField] protected float m_Spacing = 0;
	[SerializeField] protected bool m_ChildForceExpandWidth = true;
	[SerializeField] protected bool m_ChildForceExpandHeight = true;
	[SerializeField] protected bool m_ChildControlWidth = true;
	[SerializeField] protected bool m_ChildControlHeight = true;

	/// <summary>
	/// Each setter goes through SetProperty, which marks the layout dirty only when the value
	/// actually changes.
	/// </summary>
	public float spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }
	public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { SetProperty(ref m_ChildForceExpandWidth, value); } }
	public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { SetProperty(ref m_ChildForceExpandHeight, value); } }
	public bool childControlWidth { get { return m_ChildControlWidth; } set { SetProperty(ref m_ChildControlWidth, value); } }
	public bool childControlHeight { get { return m_ChildControlHeight; } set { SetProperty(ref m_ChildControlHeight, value); } }

	protected FentetixHorizontalOrVerticalLayoutGroup()
	{
	}

	/// <summary>
	/// Totals the children's min, preferred and flexible sizes on the axis: summed with spacing on
	/// the stacking axis, the largest on the other one. Padding is included.
	/// </summary>
	protected void CalcAlongAxis(int axis, bool isVertical)
	{
		float pad = axis == 0 ? padding.horizontal : padding.vertical;
		// The stacking axis is axis 1 in a vertical group and axis 0 in a horizontal one; the
		// other axis is the cross axis.
		bool stacking = isVertical == (axis == 1);

		float totalMin = 0;
		float totalPreferred = 0;
		float totalFlexible = 0;
		for (int i = 0; i < rectChildren.Count; i++)
		{
			float min, preferred, flexible;
			GetChildSizes(rectChildren[i], axis, out min, out preferred, out flexible);
			if (stacking)
			{
				totalMin += min;
				totalPreferred += preferred;
				totalFlexible += flexible;
				// Spacing is added only between children, so n children get n-1 gaps. For example,
				// three children with preferred size 50 and spacing 10 total 170.
				if (i > 0)
				{
					totalMin += spacing;
					totalPreferred += spacing;
				}
			}
			else
			{
				totalMin = Mathf.Max(totalMin, min);
				totalPreferred = Mathf.Max(totalPreferred, preferred);
				totalFlexible = Mathf.Max(totalFlexible, flexible);
			}
		}
		// Preferred is raised to at least min. Flexible gets no padding because it is a weight,
		// not a size.
		totalPreferred = Mathf.Max(totalMin, totalPreferred);
		SetLayoutInputForAxis(totalMin + pad, totalPreferred + pad, totalFlexible, axis);
	}

	/// <summary>
	/// Places (and, when this group controls their size, sizes) the children on the axis.
	/// </summary>
	protected void SetChildrenAlongAxis(int axis, bool isVertical)
	{
		float size = axis == 0 ? rectTransform.rect.width : rectTransform.rect.height;
		float pad = axis == 0 ? padding.horizontal : padding.vertical;
		bool control = axis == 0 ? childControlWidth : childControlHeight;
		bool stacking = isVertical == (axis == 1);
		float alignment = GetAlignmentOnAxis(axis);

		if (!stacking)
		{
			float inner = size - pad;
			for (int i = 0; i < rectChildren.Count; i++)
			{
				RectTransform child = rectChildren[i];
				float min, preferred, flexible;
				GetChildSizes(child, axis, out min, out preferred, out flexible);
				// The upper bound is the child's preferred size, or the full size when the child
				// is flexible. For example, inner 100, min 20, preferred 60 and no flexibility
				// give 60.
				float space = Mathf.Clamp(inner, min, flexible > 0 ? size : preferred);
				float start = GetStartOffset(axis, space);
				PlaceChild(child, axis, start, space, control, alignment);
			}
			return;
		}

		// The stored totals include padding, so padding is subtracted to compare them with the
		// available space.
		float totalMin = GetTotalMinSize(axis) - pad;
		float totalPreferred = GetTotalPreferredSize(axis) - pad;
		float totalFlexible = GetTotalFlexibleSize(axis);
		float available = size - pad;

		float pos = axis == 0 ? padding.left : padding.top;
		// With no flexible children and room to spare, the whole run is shifted by the alignment
		// instead of starting at the padding.
		if (totalFlexible == 0 && totalPreferred < available)
		{
			pos = GetStartOffset(axis, totalPreferred);
		}

		// A factor of 0 fits only the mins and 1 fits the preferred sizes. For example, min 100,
		// preferred 200 and available 150 give 0.5.
		float minToPreferred = totalPreferred > totalMin ? Mathf.Clamp01((available - totalMin) / (totalPreferred - totalMin)) : 0;
		// Space left over beyond preferred is shared out per flexible unit. For example, available
		// 300, preferred 200 and flexible 2 give 50 per unit.
		float perFlexible = (available > totalPreferred && totalFlexible > 0) ? (available - totalPreferred) / totalFlexible : 0;

		for (int i = 0; i < rectChildren.Count; i++)
		{
			RectTransform child = rectChildren[i];
			float min, preferred, flexible;
			GetChildSizes(child, axis, out min, out preferred, out flexible);
			// For example, min 40, preferred 80, factor 0.5, flexible 1 and 50 per unit give 60 +
			// 50 = 110.
			float childSize = Mathf.Lerp(min, preferred, minToPreferred) + flexible * perFlexible;
			PlaceChild(child, axis, pos, childSize, control, alignment);
			pos += childSize + spacing;
		}
	}

	private void PlaceChild(RectTransform child, int axis, float pos, float space, bool control, float alignment)
	{
		if (control)
		{
			SetChildAlongAxis(child, axis, pos, space);
		}
		else
		{
			// An unsized child keeps its sizeDelta and is offset by alignment. For example, space
			// 100, own 40 and alignment 0.5 place it 30 in.
			float own = axis == 0 ? child.sizeDelta.x : child.sizeDelta.y;
			SetChildAlongAxis(child, axis, pos + (space - own) * alignment);
		}
	}

	private void GetChildSizes(RectTransform child, int axis, out float min, out float preferred, out float flexible)
	{
		bool control = axis == 0 ? childControlWidth : childControlHeight;
		bool forceExpand = axis == 0 ? childForceExpandWidth : childForceExpandHeight;
		if (control)
		{
			min = LayoutUtility.GetMinSize(child, axis);
			preferred = LayoutUtility.GetPreferredSize(child, axis);
			flexible = LayoutUtility.GetFlexibleSize(child, axis);
		}
		else
		{
			// An uncontrolled child reports its sizeDelta as both min and preferred, with no
			// flexibility.
			min = axis == 0 ? child.sizeDelta.x : child.sizeDelta.y;
			preferred = min;
			flexible = 0;
		}
		if (forceExpand)
		{
			// Force-expand gives each child a weight of at least 1, so leftover space is shared
			// even among children that set none.
			flexible = Mathf.Max(flexible, 1);
		}
	}
}
