// Stand-in for UnityEngine.UI.LayoutGroup: base of the layout groups; gathers the laid-out children and places them along an axis.
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField, JsonProperty("padding")] protected RectOffset m_Padding = new RectOffset();

        [System.NonSerialized] RectTransform m_Rect;
        protected DrivenRectTransformTracker m_Tracker;

        Vector2 m_TotalMinSize = Vector2.zero;
        Vector2 m_TotalPreferredSize = Vector2.zero;
        Vector2 m_TotalFlexibleSize = Vector2.zero;

        [System.NonSerialized] List<RectTransform> m_RectChildren = new List<RectTransform>();

        protected LayoutGroup() { }

        public RectOffset padding { get { return m_Padding; } set { SetProperty(ref m_Padding, value); } }

        protected RectTransform rectTransform
        {
            get
            {
                if (m_Rect == null)
                    m_Rect = transform as RectTransform;
                return m_Rect;
            }
        }

        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

        // Collects the active children that take part in layout.
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            for (int i = 0; i < rectTransform.childCount; i++)
            {
                RectTransform child = rectTransform.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeInHierarchy)
                    continue;
                bool ignored = false;
                foreach (ILayoutIgnorer ignorer in child.GetComponents<ILayoutIgnorer>())
                {
                    if (ignorer is Behaviour b && !b.enabled)
                        continue;
                    if (ignorer.ignoreLayout)
                    {
                        ignored = true;
                        break;
                    }
                }
                if (!ignored)
                    m_RectChildren.Add(child);
            }
            m_Tracker.Clear();
        }

        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }

        public virtual float minWidth { get { return GetTotalMinSize(0); } }
        public virtual float preferredWidth { get { return GetTotalPreferredSize(0); } }
        public virtual float flexibleWidth { get { return GetTotalFlexibleSize(0); } }
        public virtual float minHeight { get { return GetTotalMinSize(1); } }
        public virtual float preferredHeight { get { return GetTotalPreferredSize(1); } }
        public virtual float flexibleHeight { get { return GetTotalFlexibleSize(1); } }
        public virtual int layoutPriority { get { return 0; } }

        protected float GetTotalMinSize(int axis) { return axis == 0 ? m_TotalMinSize.x : m_TotalMinSize.y; }
        protected float GetTotalPreferredSize(int axis) { return axis == 0 ? m_TotalPreferredSize.x : m_TotalPreferredSize.y; }
        protected float GetTotalFlexibleSize(int axis) { return axis == 0 ? m_TotalFlexibleSize.x : m_TotalFlexibleSize.y; }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            if (axis == 0)
            {
                m_TotalMinSize.x = totalMin;
                m_TotalPreferredSize.x = totalPreferred;
                m_TotalFlexibleSize.x = totalFlexible;
            }
            else
            {
                m_TotalMinSize.y = totalMin;
                m_TotalPreferredSize.y = totalPreferred;
                m_TotalFlexibleSize.y = totalFlexible;
            }
        }

        // Children are aligned to the start (top-left) of each axis: no data sets another alignment.
        protected float GetAlignmentOnAxis(int axis)
        {
            return 0f;
        }

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            // Only the padding sets the offset here, and the required size is ignored, while Unity
            // also adds the free space (available minus required size) scaled by the child
            // alignment.
            return axis == 0 ? padding.left : padding.top;
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect == null)
                return;
            float size = axis == 0 ? rect.sizeDelta.x : rect.sizeDelta.y;
            Place(rect, axis, pos, size, false);
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
                return;
            Place(rect, axis, pos, size, true);
        }

        // Anchors the child to the top-left corner and puts it `pos` in from that corner.
        void Place(RectTransform rect, int axis, float pos, float size, bool setSize)
        {
            m_Tracker.Add(this, rect, DrivenTransformProperties.Anchors | DrivenTransformProperties.AnchoredPosition | DrivenTransformProperties.SizeDelta);
            rect.anchorMin = Vector2.up;
            rect.anchorMax = Vector2.up;
            Vector2 sizeDelta = rect.sizeDelta;
            Vector2 anchored = rect.anchoredPosition;
            if (axis == 0)
            {
                if (setSize)
                    sizeDelta.x = size;
                anchored.x = pos + size * rect.pivot.x;
            }
            else
            {
                if (setSize)
                    sizeDelta.y = size;
                anchored.y = -pos - size * (1f - rect.pivot.y);
            }
            rect.sizeDelta = sizeDelta;
            rect.anchoredPosition = anchored;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            // Unity's OnDisable also marks the layout for rebuild after clearing the tracker, but
            // this stub only clears it.
            m_Tracker.Clear();
            base.OnDisable();
        }

        protected void SetProperty<T>(ref T currentValue, T newValue)
        {
            if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
                return;
            currentValue = newValue;
            SetDirty();
        }

        protected void SetDirty()
        {
            if (!IsActive())
                return;
            // MarkLayoutForRebuild rebuilds at once in this stub, so each changed property lays
            // the hierarchy out immediately rather than at Unity's next canvas update.
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }
}
