/*
 * Draws one wearable in the recycled equip list. SetData binds the item, row index and expanded
 * state. RefreshCellView sets the name, icon and rarity colour, and asks the open DresserScreen
 * which highlight to show. Stat rows for the item's mods and set bonus are built by a coroutine
 * started once per binding. Toggling the stats reports a new height to EquipScrollController,
 * which reloads the scroller. Taps go through OnSelect to DresserScreen.SelectEquipItem, which
 * previews the item.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using EnhancedUI.EnhancedScroller;

using I2.Loc;

using TMPro;


public class EquipCellView : EnhancedScrollerCellView
{
    EquipScrollController scrollController;
    /// <summary>
    /// Data index of the bound item, -1 until SetData; it is the key used when reporting size
    /// changes.
    /// </summary>
    int _cellindex = -1;

    public DresserStatRowItemView statRowTemplate;
    public GameObject selectHighlight;
    public GameObject equipHighlight;
    public GameObject statExpandArrow;

    public RectTransform statsContainer;

    public Image bkgrndColor;
    public Localize itemNameLoc;
    public TextMeshProUGUI titleText;
    public Image itemIcon;
    public Color[] AlternatingColors;
    public Transform collapseButtonTransform;

    public WearableData wData;
    /// <summary>
    /// Reset on each SetData, so the next RefreshCellView starts the stat-row coroutine once for
    /// the new item.
    /// </summary>
    public bool CellStatsSpawned;
    public bool CellExpanded;
    Coroutine m_spawnRoutine;
    /// <summary>
    /// Stat rows kept across recycling; _DoAddStats grows this list and never shrinks it.
    /// </summary>
    List<DresserStatRowItemView> m_spawnedItems = new List<DresserStatRowItemView>();

    #region Init
    public void SetData(EquipScrollController eScrollController, WearableData data, int index, bool expandState)
    {
        // A null controller keeps the one stored earlier.
        if(eScrollController != null)
        {
            scrollController = eScrollController;
        }

        _cellindex = index;
        // A null item hides the cell and leaves wData and the visuals from the previous binding.
        gameObject.SetActive(data != null);
        CellStatsSpawned = false;
        CellExpanded = expandState;

        statsContainer.gameObject.SetActive(CellExpanded);

        if (data != null)
        {
            wData = data;
            // Even rows take colour 0 and odd rows colour 1, so the array needs at least two
            // entries.
            bkgrndColor.color = AlternatingColors[index % 2];
            RefreshCellView();
        }
    }
    #endregion

    #region UI Handling
    public override void RefreshCellView()
    {
        itemNameLoc.SetTerm(wData.GetItemNameLoc());
        itemIcon.sprite = SpriteDataMapping<WearableIcons>.Instance.GetIcon(wData.name);
        titleText.color = ColorConstants.GetColorForRarity(wData.rarity);
        DresserScreen ds = UIScreenManager.Instance.GetScreenComponent<DresserScreen>();
        // Highlights change only when a DresserScreen is found. Equipped wins over selected, so an
        // item that is both shows only the equip highlight.
        if (ds)
        {
            equipHighlight.SetActive(ds.IsItemEquipped(wData));
            selectHighlight.SetActive(!equipHighlight.activeSelf && ds.IsItemSelected(wData.name));
        }


        statExpandArrow.SetActive(!CellExpanded);

        if (!CellStatsSpawned)
        {
            CellStatsSpawned = true;
            // A fill still running from an earlier refresh is stopped before a new one starts.
            if (m_spawnRoutine != null)
            {
                CoroutineUtil.StopCoroutineOnly(m_spawnRoutine);
            }
            m_spawnRoutine = CoroutineUtil.StartCoroutineOnly(_DoAddStats());
        }
    }

    public void OnSelect()
    {
        DresserScreen ds = UIScreenManager.Instance.GetScreenComponent<DresserScreen>();
        if (ds)
        {
            ds.SelectEquipItem(this);
        }
        // The highlight is set even when no DresserScreen is found.
        selectHighlight.SetActive(true);
    }
    public void OnClickWhenEquipped()
    {
        // Selects the cell as usual, then swaps the select highlight for the equip highlight.
        OnSelect();
        selectHighlight.SetActive(false);
        equipHighlight.SetActive(true);
    }

    public void Deselect()
    {
        selectHighlight.SetActive(false);
    }

    public void OnStatsToggle()
    {
        OnSelect();
        CellExpanded = !CellExpanded;

        statsContainer.gameObject.SetActive(CellExpanded);

        if (CellExpanded)
        {
            // Forces a layout pass so statsContainer's height includes its rows; with three
            // 40-high rows the cell becomes 100 + 120 = 220.
            Canvas.ForceUpdateCanvases();
            var statSize = EquipScrollController.DefaultCellSize + statsContainer.rect.height;
            scrollController.UpdateCellSizeForIndex(_cellindex, statSize, CellExpanded);
        }
        else
        {
            scrollController.UpdateCellSizeForIndex(_cellindex, EquipScrollController.DefaultCellSize, CellExpanded);
        }

        // Runs after the size change, and hides the expand arrow while the cell is expanded.
        RefreshCellView();
    }       
    #endregion

    IEnumerator _DoAddStats()
    {
        // One row is needed per mod, plus one for a set bonus; 3 mods and a set bonus need 4 rows.
        int totalLines = wData.mods.Length;
        SetBonus sb = WearableSetBonus.Instance.GetSetBonus(wData.set);
        totalLines += sb == null ? 0 : 1;
        System.DateTime startTime = System.DateTime.Now;
        // Rows are only added, never removed; a recycled cell with more rows than needed hides the
        // extras after filling.
        while (m_spawnedItems.Count < totalLines)
        {
            // Spends at most about a sixtieth of a second of wall-clock time per frame on
            // instantiating rows, then yields until the end of the frame.
            if (System.DateTime.Now.Ticks - startTime.Ticks > System.TimeSpan.TicksPerSecond / 60)
            {
                yield return new WaitForEndOfFrame();
                startTime = System.DateTime.Now;
            }

            var item = GameObject.Instantiate(statRowTemplate, statsContainer);
            if (null != item.fadeGroup)
            {
                item.fadeGroup.alpha = 0f;
                item.fadeGroup.DOFade(1f, 0.3f).SetEase(Ease.OutQuad);
            }
            m_spawnedItems.Add(item);
            // Keeps the collapse button below every stat row.
            collapseButtonTransform.SetAsLastSibling();

            // Each new row changes the expanded height, so the size is reported again after every
            // spawn.
            if (CellExpanded)
            {
                var statSize = EquipScrollController.DefaultCellSize + statsContainer.rect.height;
                scrollController.UpdateCellSizeForIndex(_cellindex, statSize, CellExpanded);
            }
            else
            {
                scrollController.UpdateCellSizeForIndex(_cellindex, EquipScrollController.DefaultCellSize, CellExpanded);
            }
        }

        int nextIndex = 0;

        // fill the content spaces
        for (int i = 0; i < wData.mods.Length; i++)
        {
            DresserStatRowItemView view = m_spawnedItems[nextIndex];
            view.gameObject.SetActive(true);
            nextIndex++;

            // Each row shows the mod's value at the wearable's current level.
            int level = WearableManager.GetWearableLevel(wData.name);
            view.SetAsStat(wData.mods[i].GetStat(), wData.mods[i].GetModiferValue(level));
        }

        // The set bonus takes the first row after the mod rows.
        if (sb != null && nextIndex < m_spawnedItems.Count)
        {
            m_spawnedItems[nextIndex].gameObject.SetActive(true);
            m_spawnedItems[nextIndex].SetAsSetBonus(wData);
            nextIndex++;
        }

        // Hides rows left over from a recycled cell that showed an item with more lines.
        for (int i = nextIndex; i < m_spawnedItems.Count; i++)
        {
            m_spawnedItems[i].gameObject.SetActive(false);
        }
    }
}
