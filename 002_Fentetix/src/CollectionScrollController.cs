/*
 * Supplies an EnhancedScroller with rows of wearables, numberOfCellsPerRow per row, reloading
 * whenever new data is set.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

public class CollectionScrollController : MonoBehaviour, IEnhancedScrollerDelegate
{
	public SmallList<WearableData> _data;
	public EnhancedScroller scroller;
	public EnhancedScrollerCellView cellViewPrefab;
	public bool initComplete = false;

	public int numberOfCellsPerRow = 3;

	// Use this for initialization
	void Start()
	{
		scroller.Delegate = this;
		_data = new SmallList<WearableData>();
		scroller.ReloadData();
		initComplete = true;
	}

	public void SetData(SmallList<WearableData> dataToSet)
	{
		// Before Start has run, retries on the next frame through a coroutine, repeating until
		// initComplete; a null list is ignored and the current data kept.
		if (!initComplete)
		{
			StartCoroutine(CoroutineUtil.SimpleWaitFrameEnumerator(() => { SetData(dataToSet); }));
			return;
		}

		if (dataToSet == null)
		{
			return;
		}

		_data = dataToSet;
		scroller.ReloadData();
	}

	public void RefreshActiveData()
	{
		scroller.RefreshActiveCellViews();
	}

	#region IEnhancedScrollerDelegate
	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		// Rows are the count divided by the row width, rounded up; 7 items at 3 per row give 3
		// rows.
		return Mathf.CeilToInt((float)_data.Count / (float)numberOfCellsPerRow);
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		// Every row is 225 units tall.
		return 225;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		// Reuses a pooled row and fills it from index dataIndex times numberOfCellsPerRow.
		CollectionRowView cellView = scroller.GetCellView(cellViewPrefab) as CollectionRowView;
		cellView.SetData(ref _data, dataIndex * numberOfCellsPerRow);
		return cellView;
	}
	#endregion
}
