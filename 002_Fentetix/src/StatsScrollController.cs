/*
 * Supplies an item's stat modifiers to an EnhancedScroller as its delegate. Start sets the
 * delegate, loads an empty list and marks the controller ready. SetData calls made before that
 * retry each frame until it is ready. Then the item's mods are copied into the list, every row
 * size starts at 40, and the scroller reloads one frame later. Cells report their real heights
 * through UpdateCellSizeForIndex.
 */
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using I2.Loc;

public class StatsScrollController : MonoBehaviour, IEnhancedScrollerDelegate
{
    public const float DefaultCellSize = 40;

    public WearableData _wData;
    public SmallList<CoffeeStatPair> _data;
    public float[] _cellSizes;
    public EnhancedScroller scroller;
    public EnhancedScrollerCellView cellViewPrefab;
    public bool initComplete = false;

    void Start()
    {
        scroller.Delegate = this;

        //Init smaller data set
        _data = new SmallList<CoffeeStatPair>(); 

        scroller.ReloadData();


        initComplete = true;
    }

    public void SetData(WearableData dataToSet)
    {
        if (!initComplete)
        {
            //scroller not initialized, ie not started yet
            StartCoroutine(CoroutineUtil.SimpleWaitFrameEnumerator(() => { SetData(dataToSet); }));
            return;
        }

        if (dataToSet == null) { return; }

        _wData = dataToSet;

        _data = new SmallList<CoffeeStatPair>();
        for (int i = 0; i < _wData.mods.Length; i++)
        {
            _data.Add(_wData.mods[i]);
        }

        // Every row starts at DefaultCellSize until its cell reports its measured height.
        _cellSizes = new float[_data.Count];
        for (int i = 0; i < _cellSizes.Length; i++)
        {
            _cellSizes[i] = DefaultCellSize;
        }

        StartCoroutine( CoroutineUtil.SimpleWaitFrameEnumerator(() => 
        {
            scroller.ReloadData();
        }));
    }

    public void RefreshActiveData()
    {
        scroller.RefreshActiveCellViews();
    }

    #region IEnhancedScrollerDelegate implementation
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        // The list is created in Start, which runs before any data reaches the scroller.
        return _data.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return _cellSizes[dataIndex];
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {

        StatsCellView cellView = scroller.GetCellView(cellViewPrefab) as StatsCellView;
        cellView.SetData(this, _wData, _data[dataIndex], dataIndex);
        return cellView;
    }
    #endregion

    /// <summary>
    /// Only stores the new height; the scroller reads it the next time it asks GetCellViewSize,
    /// since nothing here reloads it.
    /// </summary>
    public void UpdateCellSizeForIndex(int index, float size)
    {
        if (_cellSizes[index] != size)
        {
            _cellSizes[index] = size;
        }
    }

}
