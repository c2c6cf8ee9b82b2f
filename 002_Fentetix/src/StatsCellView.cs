/*
 * One row of the stats list for a wearable. SetData stores the owning controller, the item, the
 * stat pair and the row index, hides the row when there is no stat, and alternates the background
 * colour. RefreshCellView shows the modifier as a percentage for the item's current level, with
 * the localized stat name and icon. One frame later it reports the row's measured height back to
 * the controller.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using I2.Loc;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class StatsCellView : EnhancedScrollerCellView
{
    [System.NonSerialized]
    public WearableData wData;
    [System.NonSerialized]
    public CoffeeStatPair sData;
    int _cellindex;

    StatsScrollController scrollController;
    public RectTransform cellTransform;

    public Image bkgrndColor;
    public Image statIcon;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI infoText;
    public Localize titleLoc;
    public Localize infoLoc;

    public Color[] AlternatingColors;

    public void SetData(StatsScrollController sScrollController, WearableData itemData, CoffeeStatPair statData, int index)
    {
        // A null controller keeps the one stored earlier, so recycled cells still have somewhere
        // to report their size.
        if (sScrollController != null)
        {
            scrollController = sScrollController;
        }
        _cellindex = index;

        gameObject.SetActive(statData != null);

        if (itemData != null && statData != null)
        {
            wData = itemData;
            sData = statData;
            // Even rows use colour 0 and odd rows colour 1, so AlternatingColors needs at least
            // two entries.
            bkgrndColor.color = AlternatingColors[index % 2];

            RefreshCellView();
        }
    }

    public override void RefreshCellView()
    {
        Stat currentStat = sData.GetStat();

        if (currentStat != Stat.none)
        {
            // The level is at least 1: a stored level of 0 gives 1, and a modifier of 0.15 then
            // shows "15%".
            int itemLevel = Mathf.Max(1, 1 + WearableManager.GetWearableLevel(wData.name));

            titleText.text = (sData.GetModiferValue(itemLevel) * 100).ToString() + "%";
            infoLoc.SetTerm("STAT/" + currentStat.ToString());

            //Set Sprites
            statIcon.sprite = SpriteDataMapping<StatIcons>.Instance.GetIcon(currentStat.ToString());
        }

        // Falls back to the icon mapped to Stat.none when no icon was found.
        if (statIcon.sprite == null)
        {
            statIcon.sprite = SpriteDataMapping<StatIcons>.Instance.GetIcon(Stat.none.ToString());
        }

        // Waits a frame so the layout has sized the text before the height is read.
        CoroutineUtil.SimpleWaitFrame(() => 
        {
            scrollController.UpdateCellSizeForIndex(_cellindex, cellTransform.rect.height);
        });
    }

}
