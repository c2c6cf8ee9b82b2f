/*
 * Acts as the EnhancedScroller delegate for the wearable list. It stores the items with a parallel
 * height and expanded flag per index, and hands each recycled EquipCellView its item and expanded
 * state. SetData retries until Start has run, then resets every height to DefaultCellSize and
 * reloads. Cells report height changes through UpdateCellSizeForIndex, which reloads the scroller
 * and keeps the scroll position.
 */
using System;

using UnityEngine;

using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class EquipScrollController : MonoBehaviour, IEnhancedScrollerDelegate
{
    /// <summary>
    /// Collapsed cell height; EquipCellView uses this constant.
    /// </summary>
    public const float DefaultCellSize = 100f;

    /// <summary>
    /// _data, _cellSizes and _cellsExpanded share indices, and SetData rebuilds both arrays
    /// whenever _data is replaced. Start sets an empty list without arrays, so zero cells are
    /// requested.
    /// </summary>
    public SmallList<WearableData> _data;
    float[] _cellSizes;
    bool[] _cellsExpanded;

    public EnhancedScroller scroller;
    public EnhancedScrollerCellView cellViewPrefab;

    public bool initComplete = false;

    void Start()
    {
        scroller.Delegate = this;

        _data = new SmallList<WearableData>();

        scroller.ReloadData();

        initComplete = true;
    }

    public void SetData(SmallList<WearableData> dataToSet)
    {
        // Calls made before Start has finished are retried through
        // CoroutineUtil.SimpleWaitFrameEnumerator until initComplete is set.
        if (!initComplete)
        {
            StartCoroutine(CoroutineUtil.SimpleWaitFrameEnumerator(() => SetData(dataToSet)));
            return;
        }

        if (dataToSet == null)
        {
            // A null list keeps the current data.
            return;
        }

        _data = dataToSet;
        _cellSizes = new float[_data.Count];
        _cellsExpanded = new bool[_data.Count];
        for (int i = 0; i < _cellSizes.Length; i++)
        {
            _cellSizes[i] = DefaultCellSize;
        }
        scroller.ReloadData();
    }

    public void RefreshActiveData()
    {
        scroller.RefreshActiveCellViews();
    }

    #region IEnhancedScrollerDelegate implementation
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _data.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return _cellSizes[dataIndex]; 
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        EquipCellView cellView = scroller.GetCellView(cellViewPrefab) as EquipCellView;
        cellView.SetData(this, _data[dataIndex], dataIndex, _cellsExpanded[dataIndex]);
        return cellView;
    }

    public void UpdateCellSizeForIndex(int index, float size, bool expanded)
    {
        // The expanded flag is always recorded, but the scroller reloads only when the height
        // actually changes.
        _cellsExpanded[index] = expanded;
        if (_cellSizes[index] != size)
        {
            _cellSizes[index] = size;
            float offset = scroller.ScrollPosition;
            scroller.ReloadData();
            // The previous offset is restored, clamped to 0 through ScrollSize; an offset of 900
            // after a collapse that leaves ScrollSize 700 becomes 700.
            scroller.ScrollPosition = Mathf.Max(0f, Mathf.Min(offset, scroller.ScrollSize));
        }
    }
    #endregion
}
