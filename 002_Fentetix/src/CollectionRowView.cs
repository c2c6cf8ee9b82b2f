/*
 * A scroller row holding several item views, each showing one wearable from the shared list by
 * index.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Sirenix.OdinInspector;

public class CollectionRowView : EnhancedScrollerCellView
{
	[InfoBox("Collection Row Info:" +
		"\nNote1: Cell1 is for configuration, then cell2 & cell3 are generated via the Editor button below. Click it after modifying cell1 to clone changes to cell2&3." +
		"\nNote2: Update the prefab in Resources/UI/Widget after any modifications.",
		InfoMessageType.Info)]
	public CollectionItemView[] collectionItems;

	public void SetData(ref SmallList<WearableData> data, int startingIndex)
	{
		for (int i = 0; i < collectionItems.Length; i++)
		{
			// Item i shows entry startingIndex + i and gets null past the end, which hides it;
			// with 7 items and 3 per row, the row starting at 6 shows one item and two empty
			// cells.
			collectionItems[i].SetData(startingIndex + i < data.Count ? data[startingIndex + i] : null);
		}
	}

	public override void RefreshCellView()
	{
		for (int i = 0; i < collectionItems.Length; i++)
		{
			collectionItems[i].RefreshView();
		}
	}
}
