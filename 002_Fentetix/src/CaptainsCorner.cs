using DG.Tweening;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Fentetix;
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card slot in a row. Selecting it reveals the upgrade/info and use buttons, and it tracks the
/// single selection through statics on CaptainsCornerScreen.
/// </summary>
public class CaptainsCornerItemView : MonoBehaviour
{
    public GameObject container = null;
    public UICardView cardView = null;
    public CaptiansCornerRowView parent;
    public CaptainsCornerScreen rootScreen;

    // Animation
    public GameObject[] activeRoot;
    public GameObject[] inactiveRoot;
    public CanvasGroup hiddenButtonCanvasGroup;
    public RectTransform buttonHolderTransform;
    public RectTransform useButtonTransform;
    public Canvas sortingCanvas;
    public GameObject levelBarRoot;
    public Localize topButtonLocalize;
    public Image lockedTint;

    CardData m_data;
    public bool buttonsShown = false;

    /// <summary>
    /// Null data hides the slot but keeps the previous m_data.
    /// </summary>
    public void SetData(CardData data)
    {
        bool dataExists = !(null == data);
        container.SetActive(dataExists);
        if( dataExists )
        {
            m_data = data;
            RefreshView();
        }
    }

    public void RefreshView()
    {
        // Filler cards with no id, which the scroll controller adds around the locked barrier, are
        // hidden here.
        bool dataExists = m_data != null && !string.IsNullOrEmpty(m_data.id);
        container.SetActive(dataExists);
        if(!dataExists) { return; }
        
        cardView.AssignCard(m_data);

        if (m_data != null)
        {
            // Selection is matched by id rather than by view, so a recycled cell restores its
            // buttons when it shows the selected captain again.
            bool isSelected = CaptainsCornerScreen.s_currentlySelectedCaptain == m_data.id;
            ShowButtons(isSelected, true);
        }

        var unlocked = m_data.IsUnlocked();
        for( int i = 0; i < activeRoot.Length; i++ )
        {
            activeRoot[i].SetActive(unlocked);
        }

        for( int i = 0; i < inactiveRoot.Length; i++ )
        {
            inactiveRoot[i].SetActive(!unlocked);
        }

        lockedTint.enabled = !m_data.IsUnlocked();
    }

    public void ShowButtons(bool doShow, bool instant = false)
    {
        hiddenButtonCanvasGroup.interactable = doShow;
        hiddenButtonCanvasGroup.blocksRaycasts = doShow;
        // Overriding sorting lifts the selected slot above its neighbours while its buttons are
        // expanded.
        sortingCanvas.overrideSorting = doShow;
        levelBarRoot.SetActive(!doShow);
        bool canUpgrade = m_data.CanUpgrade();
        topButtonLocalize.SetTerm("COMMON/" + (canUpgrade ? "UPGRADE" : "INFO"));

        float animationTime = .125f;
        if (doShow)
        {
            // The button holder grows to 110 high when shown and collapses to zero when hidden.
            // The instant path skips the tween, for use during refreshes.
            Vector2 dest = new Vector2(0, 110f);
            if (!instant)
            {
                buttonHolderTransform.DOSizeDelta(dest, animationTime);
            }
            else
            {
                buttonHolderTransform.sizeDelta = dest;
            }
        }
        else
        {
            Vector2 dest = Vector2.zero;
            if (!instant)
            {
                buttonHolderTransform.DOSizeDelta(dest, animationTime);
            }
            else
            {
                buttonHolderTransform.sizeDelta = dest;
            }
        }

        this.buttonsShown = doShow;
    }

    public void OnSelect()
    {
        if (m_data == null)
        {
            return;
        }

        // Locked captains cannot be selected, so their buttons never open.
        if (!m_data.IsUnlocked())
            return;

        // Tapping the selected captain again clears the selection. Tapping another one first
        // collapses the previous item's buttons, so at most one item is open.
        bool alreadySelected = CaptainsCornerScreen.s_currentlySelectedCaptain == m_data.id;
        if (!alreadySelected)
        {
            if (null != CaptainsCornerScreen.s_currentlySelectedItem)
            {
                CaptainsCornerScreen.s_currentlySelectedItem.ShowButtons(false);
            }
            CaptainsCornerScreen.s_currentlySelectedCaptain = m_data.id;
            CaptainsCornerScreen.s_currentlySelectedItem = this;
            ShowButtons(true);
        }
        else
        {
            CaptainsCornerScreen.s_currentlySelectedCaptain = string.Empty;
            CaptainsCornerScreen.s_currentlySelectedItem = null;
            ShowButtons(false);
        }
    }

    /// <summary>
    /// OnSelect runs first, so opening info also toggles this item's selection.
    /// </summary>
    public void OnInfo()
    {
        OnSelect();
        UIScreenManager.Instance.Show<CaptainInfoScreen>("CaptainInfoScreen").AssignData(m_data);
    }

    public void OnUpgrade()
    {
        if (m_data == null)
        {
            return;
        }

        // The requirement is indexed by the current level. A level past the end of the list gives
        // 0, which blocks the upgrade.
        List<int> upgradeRequirements = ScriptableSingleton<CardGameBalance>.Instance.LevelRequirements[m_data.rarity.ToString()];

        int countNeeded = 0;
        if (m_data.saveData.level < upgradeRequirements.Count)
        {
            countNeeded = upgradeRequirements[m_data.saveData.level];
        }

        // Upgrading spends the required cards. For example, a count of 12 with 10 needed leaves 2
        // and raises the level by one.
        if (countNeeded > 0 && m_data.saveData.count >= countNeeded)
        {
            m_data.saveData.count -= countNeeded;
            m_data.saveData.level += 1;

            cardView.DoRevealAnimation(false);
        }
    }

    public void OnUse()
    {
        string currentShopId = SaveData.CurrentShop.ShopID;
        string captainShopId = m_data.CurrentShop;

        if (currentShopId == captainShopId)
        {
            return;
        }

        // A level 1 card with no copies counts as not owned and cannot be equipped.
        if (m_data.saveData.count == 0 && m_data.saveData.level == 1)
        {
            //Cannot equip
            return;
        }

        // Remove old captain
        if (!string.IsNullOrEmpty(captainShopId))
        {
            SaveData.Instance.shops[captainShopId].equippedCaptain = string.Empty;
        }

        SaveData.CurrentShop.equippedCaptain = m_data.id;

        // The row is refreshed after the save changes so its items read the new equip state.
        parent.RefreshCellView();

        GameCore.instance.ApplyCaptainStats();
        GameScreen.Instance.SetupAbility(m_data);

        //Update captain in lobby background
        GameScreen.Instance.lobby.RefreshCaptian();

        CaptainsCornerScreen.s_instance.UpdateMainCard();
        CaptainsCornerScreen.s_instance.selectedCardView.DoRevealAnimation(false);
        CaptainsCornerScreen.s_instance.scrollContorller.RefreshActiveData();
    }
}

public class CaptainsCornerScreen : UIScreenManager.UIScreen
{
    public static CaptainsCornerItemView s_currentlySelectedItem = null;
    public static string s_currentlySelectedCaptain = null;
    public static CaptainsCornerScreen s_instance = null;
    public TransitionHelper transitionHelper = null;
    public UICardView selectedCardView = null;
    public CaptainsCornerScrollController scrollContorller = null;
    public Localize shopName;
    public Canvas[] sortingCanvases;
    public CaptainsCornerTutorial capTutorial;

    /// <summary>
    /// The selection statics are reset each time the screen opens, so no stale item from an earlier
    /// visit stays selected.
    /// </summary>
    public override void Show()
    {
        base.Show();
        shopName.SetTerm("CITY/" + SaveData.CurrentShop.ShopID);
        s_instance = this;
        s_currentlySelectedItem = null;
        s_currentlySelectedCaptain = string.Empty;

        List<CardData> data = ScriptableSingleton<CardGameBalance>.Instance.CardData;
        SmallList<CardData> sortedList = new SmallList<CardData>();

        List<CardData> dataList = new List<CardData>(data);
        // Sort order: unlocked first, then rarity descending, then level descending, then count
        // descending. SetData relies on unlocked cards coming first to find the barrier.
        dataList.Sort((x, y) =>
        {
            bool xUnlocked = x.IsUnlocked();
            bool yUnlocked = y.IsUnlocked();

            int compareResult = 0;

            if (compareResult == 0) compareResult = xUnlocked.CompareTo(yUnlocked) * -1;
            if (compareResult == 0) compareResult = x.rarity.CompareTo(y.rarity) * -1;
            if (compareResult == 0) compareResult = x.saveData.level.CompareTo(y.saveData.level) * -1;
            if (compareResult == 0) compareResult = x.saveData.count.CompareTo(y.saveData.count) * -1;

            return compareResult;
        });
        for (int i = 0; i < dataList.Count; i++)
        {
            sortedList.Add(dataList[i]);

            // Resources for every card are requested while the list is built.
            CardManager.GetCardForId(dataList[i].id).GetResources();
        }
        scrollContorller.SetData(sortedList);

        UpdateMainCard();
        MainGUI.ShowMenu(MainGUIConfig.HeaderWithDismiss);

        AudioController.Play("captains_corner_open");

        capTutorial.StartTutorial();
    }

    protected override void OnDestroy()
    {
        AudioController.Play("captains_corner_close");
        base.OnDestroy();
    }

    /// <summary>
    /// Sorting overrides are dropped while another screen is in front, so these canvases do not
    /// draw over it.
    /// </summary>
    public override void OnLoseFrontScreen()
    {
        base.OnLoseFrontScreen();
        for(int i = 0; i < sortingCanvases.Length; i++)
        {
            sortingCanvases[i].overrideSorting = false;
        }
    }

    public override void OnRegainFrontScreen()
    {
        base.OnRegainFrontScreen();
        for (int i = 0; i < sortingCanvases.Length; i++)
        {
            sortingCanvases[i].overrideSorting = true;
        }
        UpdateMainCard();
        scrollContorller.RefreshActiveData();
    }

    public void UpdateMainCard()
    {
        string currentEquip = SaveData.CurrentShop.equippedCaptain;
        CardData cd = CardManager.GetCardForId(currentEquip);
        selectedCardView.AssignCard(cd);
    }
}

/// <summary>
/// Lays cards out in rows of numberOfCellsPerRow. After the last unlocked card it pads the list so
/// locked cards start on a new row, behind a thin banner row.
/// </summary>
public class CaptainsCornerScrollController : MonoBehaviour, IEnhancedScrollerDelegate
{
    public int numberOfCellsPerRow = 3;
    public int seperatorIndex = 0;
    public SmallList<CardData> _data;
    public EnhancedScroller scroller;
    public EnhancedScrollerCellView cellViewPrefab;
    public bool initComplete = false;
    int m_barrierIndex;
    int m_overflow;

    void Start()
    {
        scroller.Delegate = this;
        initComplete = true;
    }

    public void SetData(SmallList<CardData> dataToSet)
    {
        // The delegate is only set in Start, so a call made earlier is retried after a frame.
        if (!initComplete)
        {
            StartCoroutine(CoroutineUtil.SimpleWaitFrameEnumerator(() =>
            {
                SetData(dataToSet);
            }));
            return;
        }

        if (null == dataToSet) { return; }

        // The barrier is the index of the first locked card, or -1 when all are unlocked. This
        // depends on the sorted order.
        m_barrierIndex = -1;
        for (int i = 0; i < dataToSet.Count; i++)
        {
            if (!dataToSet[i].IsUnlocked())
            {
                m_barrierIndex = i;
                break;
            }
        }

        int indexMod = m_barrierIndex % numberOfCellsPerRow;
        // The overflow is the number of blanks needed to finish the last unlocked row. With 3 per
        // row and barrier 7: 7 % 3 = 1, so overflow is (3 - 1) % 3 = 2.
        m_overflow = (numberOfCellsPerRow - indexMod) % numberOfCellsPerRow;// In the case this is 0, we want to have 0
        if (m_barrierIndex >= 0)
        {
            // The added blanks, overflow plus one full row, keep the total count matching the
            // extra rows that the row view offsets by.
            for (int i = 0; i < numberOfCellsPerRow + m_overflow; i++)
            {
                dataToSet.Add(new CardData());
            }
        }
        _data = dataToSet;
        scroller.ReloadData();
    }

    public void RefreshActiveData()
    {
        scroller.RefreshActiveCellViews();
    }

    #region EnhancedScroller Callbacks
    /// <summary>
    /// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
    /// </summary>
    /// <param name="scroller">The scroller that is requesting the data size</param>
    /// <returns>The number of cells</returns>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return Mathf.CeilToInt(_data.Count / (float)numberOfCellsPerRow);
    }

    /// <summary>
    /// This tells the scroller what the size of a given cell will be. Cells can have dynamic sizes. For a vertical scroller this would be the height of the cell.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell size</param>
    /// <param name="dataIndex">The index of the cell that the scroller is requesting. Remeber that this is the index of your data, rather than the index of the cells in the scroller. The scroller recycles the cells, so there are only as many cells in the scroller as will fit in the scroller viewport. But if you have 1,000 data elements you can request the size of any one of the 1,000 elements.</param>
    /// <returns>The size of the cell. This will be the height for a vertical scroller and the width for a horizontal scroller.</returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        bool isBannerRow = false;
        int startIndex = m_barrierIndex;
        int length = numberOfCellsPerRow;
        int barrierStart = -1;
        int barrierEnd = -1;

        int overflow = m_overflow;

        // Here the row index is turned into the index of that row's first item.
        dataIndex *= numberOfCellsPerRow;

        if (overflow == 0)
        {
            barrierStart = startIndex;
            barrierEnd = startIndex + length;
        }
        else
        {
            barrierStart = startIndex + overflow;
            barrierEnd = startIndex + overflow + length;
        }

        // The banner row is the one whose first item equals barrier plus overflow. It gets a
        // height of 45 instead of 195.
        isBannerRow = dataIndex >= barrierStart && dataIndex + length <= barrierEnd && m_barrierIndex >= 0;

        return isBannerRow ? 45 : 195;
    }

    /// <summary>
    /// Gets the cell to be displayed. You can have numerous cell types, allowing variety in your list.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell</param>
    /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
    /// <param name="cellIndex">The index of the list. This will likely be different from the dataIndex if the scroller is looping</param>
    /// <returns>The cell for the scroller to use</returns>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        CaptiansCornerRowView cellView = scroller.GetCellView(cellViewPrefab) as CaptiansCornerRowView;
        cellView.SetData(ref _data, dataIndex * numberOfCellsPerRow, m_barrierIndex, m_overflow);
        return cellView;
    }
    #endregion
}
