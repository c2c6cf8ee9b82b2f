/*
 * Fills one scroller row of captain cells in a list split at a barrier index. The row either
 * becomes a banner row with its cells hidden, or shows up to three cards. Rows after the banner
 * read data shifted back by the banner and padding slots.
 */
using EnhancedUI.EnhancedScroller;
using Fentetix;
using UnityEngine;
using UnityEngine.UI;

public class CaptiansCornerRowView : EnhancedScrollerCellView
{
    [Sirenix.OdinInspector.InfoBox("Captain Row Info:\nNote1: Cell1 is for configuration, then cell2 & cell3 are generated via the Editor button below. Click it after modifying cell1 to clone changes to cell2&3.\nNote2: Update the prefab in Resources/UI/Widget after any modifications.", Sirenix.OdinInspector.InfoMessageType.Info)]
    public CaptainsCornerItemView[] captainItems;
    public Image bannerImage;

    public void SetData(ref SmallList<CardData> data, int startingIndex, int barrierIndex, int overflow)
    {
        bool hideCells = false;
        int barrierStart = -1;
        int barrierEnd = -1;

        // With barrierIndex 4 and overflow 2, barrierStart is 6 and barrierEnd is 9. The row
        // starting at 6 is the banner row, and the row starting at 9 is adjusted back by 5 to show
        // data 4 to 6.
        if (overflow == 0)
        {
            barrierStart = barrierIndex;
            barrierEnd = barrierIndex + 3;
        }
        else
        {
            barrierStart = barrierIndex + overflow;
            barrierEnd = barrierIndex + overflow + 3;
        }

        hideCells = startingIndex >= barrierStart && startingIndex + 3 <= barrierEnd && barrierIndex >= 0;

        bannerImage.gameObject.SetActive(hideCells);

        // A barrierIndex below zero disables the banner, the shift and the blank slots.
        bool needsAdjustment = startingIndex >= barrierEnd && barrierIndex >= 0;

        int adjustedIndex = startingIndex;
        if (needsAdjustment)
        {
            adjustedIndex -= (3 + overflow);
        }

        for (int i = 0; i < captainItems.Length; i++)
        {
            int cellIndex = adjustedIndex + i;
            bool outOfRange = cellIndex >= data.Count || cellIndex < 0;
            // Slots from barrierIndex through barrierIndex plus overflow stay empty. With barrier
            // 4 and overflow 2, the row starting at 3 shows only data 3, and data 4 appears after
            // the banner.
            bool betweenCells = startingIndex + i >= barrierIndex && startingIndex + i <= barrierIndex + overflow && barrierIndex >= 0;
            bool showCard = !outOfRange && !betweenCells;

            captainItems[i].SetData(showCard ? data[cellIndex] : null);

            captainItems[i].gameObject.SetActive(!hideCells);

            // The cell is renamed with its data index, plus the card id when that index lies in
            // range.
            string name = "Cell: " + (cellIndex);
            if (startingIndex + i < data.Count && !outOfRange)
            {
                name += " " + data[cellIndex].id;
            }
            captainItems[i].name = name;
        }
    }

    public override void RefreshCellView()
    {
        for (int i = 0; i < captainItems.Length; i++)
        {
            captainItems[i].RefreshView();
        }
    }
}
