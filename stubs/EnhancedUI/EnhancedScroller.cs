// Stand-in for EnhancedUI.EnhancedScroller: asks its delegate for the cells and builds every one of them under its ScrollRect's content.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        [System.NonSerialized] public int cellIndex;
        [System.NonSerialized] public int dataIndex;
        [System.NonSerialized] public bool active;

        public virtual void RefreshCellView() { }
    }

    [RequireComponent(typeof(ScrollRect))]
    public class EnhancedScroller : MonoBehaviour
    {
        ScrollRect m_ScrollRect;
        readonly List<EnhancedScrollerCellView> m_Cells = new List<EnhancedScrollerCellView>();
        float m_ContentSize;
        float m_ScrollPosition;

        public IEnhancedScrollerDelegate Delegate { get; set; }

        public ScrollRect ScrollRect
        {
            get
            {
                if (m_ScrollRect == null)
                {
                    m_ScrollRect = GetComponent<ScrollRect>();
                    if (m_ScrollRect == null)
                        m_ScrollRect = gameObject.AddComponent<ScrollRect>();
                }
                return m_ScrollRect;
            }
        }

        bool Vertical { get { return ScrollRect.vertical || !ScrollRect.horizontal; } }

        Transform Container
        {
            get
            {
                if (ScrollRect.content == null)
                {
                    GameObject go = new GameObject("Container", typeof(RectTransform));
                    go.transform.SetParent(transform, false);
                    ScrollRect.content = go.transform as RectTransform;
                }
                return ScrollRect.content;
            }
        }

        // How far the content can scroll: its length beyond the scroller's own.
        public float ScrollSize
        {
            get
            {
                RectTransform rt = transform as RectTransform;
                float view = rt == null ? 0f : (Vertical ? rt.rect.height : rt.rect.width);
                return Mathf.Max(0f, m_ContentSize - view);
            }
        }

        public float ScrollPosition
        {
            get { return m_ScrollPosition; }
            set
            {
                float size = ScrollSize;
                m_ScrollPosition = Mathf.Clamp(value, 0f, size);
                float normalized = size > 0f ? m_ScrollPosition / size : 0f;
                if (Vertical)
                    ScrollRect.verticalNormalizedPosition = 1f - normalized;
                else
                    ScrollRect.horizontalNormalizedPosition = normalized;
            }
        }

        public void ReloadData()
        {
            foreach (EnhancedScrollerCellView old in m_Cells)
            {
                if (old == null)
                    continue;
                old.active = false;
                old.gameObject.SetActive(false);
                // Old cell views are destroyed outright in this stub, whereas EnhancedScroller
                // keeps them in its recycle pool for reuse.
                Destroy(old.gameObject);
            }
            m_Cells.Clear();
            m_ContentSize = 0f;
            if (Delegate == null)
                return;

            int count = Delegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++)
            {
                // The content size here is the bare sum of the cell sizes, and cells are only
                // reparented in order, not positioned. EnhancedScroller also counts its spacing
                // and padding and lays each visible cell out along the scroll axis.
                m_ContentSize += Delegate.GetCellViewSize(this, i);
                EnhancedScrollerCellView view = Delegate.GetCellView(this, i, i);
                if (view == null)
                    continue;
                view.cellIndex = i;
                view.dataIndex = i;
                view.active = true;
                view.transform.SetParent(Container, false);
                view.transform.SetAsLastSibling();
                m_Cells.Add(view);
            }
            ScrollPosition = 0f;
        }

        public void RefreshActiveCellViews()
        {
            foreach (EnhancedScrollerCellView view in m_Cells.ToArray())
                if (view != null && view.active)
                    view.RefreshCellView();
        }

        // A new cell made from the prefab, placed under the content.
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            // This always instantiates a fresh copy of the prefab, whereas EnhancedScroller first
            // reuses a recycled cell view with the same cell identifier.
            EnhancedScrollerCellView view = Instantiate(cellPrefab, Container);
            view.gameObject.SetActive(true);
            return view;
        }
    }
}
