/*
 * Resizes its own RectTransform along each axis to the layout minimum or preferred size of its
 * content, as set by horizontalFit and verticalFit, when the layout system calls
 * SetLayoutHorizontal and then SetLayoutVertical. A DrivenRectTransformTracker marks the driven
 * size so it cannot be edited by hand while fitting is on, and the tracker is cleared on disable.
 * ExecuteInEditMode makes it run in the editor as well.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace UnityEngine.UI
{
    [AddComponentMenu("Layout/Fentetix Content Size Fitter", 141), ExecuteInEditMode, RequireComponent(typeof(RectTransform))]
    public class FentetixContentSizeFitter : UIBehaviour, ILayoutSelfController, ILayoutController
    {

        /// <summary>
        /// Unconstrained leaves the size alone; MinSize and PreferredSize use LayoutUtility's
        /// minimum and preferred sizes.
        /// </summary>
        public enum FitMode
        {
            Unconstrained,     
            MinSize,            
            PreferredSize,      
        }

        [SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

        [System.NonSerialized] private RectTransform m_Rect;
        private DrivenRectTransformTracker m_Tracker;

        protected FentetixContentSizeFitter()
        {}

        /// <summary>
        /// The fit mode to use to determine the width.
        /// </summary>
        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
        /// <summary>
        /// The fit mode to use to determine the height.
        /// </summary>
        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; }}

        /// <summary>
        /// Looked up once and cached; m_Rect is not serialized, so it is looked up again after a
        /// reload.
        /// </summary>
        private RectTransform rectTransform
        {
            get
            {
                if (m_Rect == null)
                    m_Rect = GetComponent<RectTransform>();
                return m_Rect;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            m_Tracker.Clear();
            base.OnDisable();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            SetDirty();
        }

        /// <summary>
        /// The rectTransform getter in Tracker.Add fills m_Rect, which the size calls below then
        /// read directly. Axis 0 maps to RectTransform.Axis.Horizontal and 1 to Vertical.
        /// </summary>
        private void HandleSelfFittingAlongAxis(int axis)
        {
            FitMode fitting = (axis == 0 ? horizontalFit : verticalFit);
            if (fitting == FitMode.Unconstrained)
            {
                // Keep a reference to the tracked transform, but don't control its properties:
                m_Tracker.Add(this, rectTransform, DrivenTransformProperties.None);
                return;
            }

            m_Tracker.Add(this, rectTransform, (axis == 0 ? DrivenTransformProperties.SizeDeltaX : DrivenTransformProperties.SizeDeltaY));

            // Set size to min or preferred size
            if (fitting == FitMode.MinSize)
                rectTransform.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, LayoutUtility.GetMinSize(m_Rect, axis));
            else
                rectTransform.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, LayoutUtility.GetPreferredSize(m_Rect, axis));
        }

        // Called by layout system
        public virtual void SetLayoutHorizontal()
        {
            // The tracker is cleared here only, not in the vertical pass, so the horizontal pass
            // must run first for both axes to be re-added each pass.
            m_Tracker.Clear();
			HandleSelfFittingAlongAxis(0);
        }

        // Called by layout system
        public virtual void SetLayoutVertical()
        {
			HandleSelfFittingAlongAxis(1);
        }

        protected void SetDirty()
        {
            if (!IsActive())
                return;
        }
    }
}
