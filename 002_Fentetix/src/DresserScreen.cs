/*
 * Runs the crew outfit screen. Show refreshes owned wearables, sets the city icon and banner,
 * spawns an employee character under CharSpawnRoot and dresses it in a preview built from the
 * saved employee outfit. Each slot button slides the mirror, podium and roof shine sideways and
 * opens equipView for that slot. Tapping a cell calls SelectEquipItem, which changes only
 * previewOutfit. OnEquipButton commits the pick through PlayerOutfitManager and rebuilds the
 * preview from saved data. CloseEquip slides everything back and drops any unequipped preview, and
 * OnDestroy returns the character to its pool and rebuilds the employee spine cache and outfits.
 */
using System;
using EnhancedUI.EnhancedScroller;
using I2.Loc;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using Sirenix.OdinInspector;

public class DresserScreen : UIScreenManager.UIScreen
{
    [BoxGroup("Layout")]
    public CanvasGroup buttonsCG;
    [BoxGroup("Layout")]
    public RectTransform mirrorRect;
    [BoxGroup("Layout")]
    public RectTransform podiumRect;
    [BoxGroup("Layout")]
    public RectTransform roofShineRect;
    [BoxGroup("Layout")]
    public Image CityIcon;
    [BoxGroup("Layout")]
    public TextMeshProUGUI BannerText;

    [BoxGroup("Equip")]
    public DresserEquipView equipView;

    [BoxGroup("Stats")]
    public DresserStatAreaView dresserView;

    [BoxGroup("Character")]
    public RectTransform CharSpawnRoot;
    [BoxGroup("Character")]
    public float CharacterSpawnScale;
    [NonSerialized]
    public CharacterView cView;

    [BoxGroup("FTE")]
    public RectTransform HeadButtonRoot;
    [BoxGroup("FTE")]
    public RectTransform TorsoButtonRoot;
    [BoxGroup("FTE")]
    public RectTransform LegButtonRoot;
    [BoxGroup("FTE")]
    public RectTransform FootButtonRoot;
    [BoxGroup("FTE")]
    public DresserTutorial tutorial;

    /// <summary>
    /// Sideways slide distance for the scene pieces, set in Show to a quarter of the mirror width;
    /// a mirror 800 wide gives 200, so the pieces slide to +200 or -200.
    /// </summary>
    float DresserTargetPosition;
    /// <summary>
    /// The cell last picked in the equip list, or null when nothing is picked. CloseEquip clears
    /// it, and IsItemSelected and OnEquipButton read it.
    /// </summary>
    [NonSerialized]
    public EquipCellView selectedEquipItem;

    /// <summary>
    /// The outfit the spawned character wears. SelectEquipItem writes trial picks here, and
    /// ResetPreviewOutfit rebuilds it from the saved employee outfit.
    /// </summary>
    PlayerOutfitData previewOutfit;
    /// <summary>
    /// Null until the first SpawnCharacter reads it back from the spawned view; later outfit setups
    /// reuse it.
    /// </summary>
    CharacterDetails characterDetails;

    #region universal
    public override void Show()
    {
        base.Show();

        MainGUI.ShowMenu(MainGUIConfig.HeaderWithDismiss);

        AudioController.Play("crew_dresser_open");

        WearableManager.Instance.UpdateALLWearableOwnedLists();

        CityIcon.sprite = SpriteDataMapping<CityIcons>.Instance.GetIcon(SaveData.CurrentShop.ShopID);
        BannerText.text = ScriptLocalization.Get("CITY/" + SaveData.CurrentShop.ShopID)
                         + " " + ScriptLocalization.Get("BOUTIQUE/DRESSER_CREW");

        // Must be set before any slot button is used, because TransitionToEquip multiplies by this
        // value.
        DresserTargetPosition = mirrorRect.rect.width / 4f;

        // The character must exist before UpdateView, since ResetPreviewOutfit dresses cView.
        SpawnCharacter();

        UpdateView();

        tutorial.StartTutorial();
    }

    protected override void OnDestroy()
    {
        AudioController.Play("crew_dresser_close");

        if (cView != null)
        {
            M8.PoolController.ReleaseAuto(cView.transform);
        }

        base.OnDestroy();

        // Resets and regenerates the employee entry of the spine cache, the same entry
        // SpawnCharacter takes its skin from.
        CharacterType type = CharacterType.Employee;
        SpineAssetCache.Instance.ResetState(type.ToString());
        SpineAssetCache.Instance.GenerateSpineCache(type.ToString(), type);

        PlayerOutfitManager.RefreshOutfitsForSource(WearableSource.EmployeeOutfit);
    }


    public void UpdateView()
    {
        // Drops any previewed but unequipped pick first, then redraws the stat panel, which with
        // no arguments shows the equipped totals.
        ResetPreviewOutfit();

        dresserView.UpdateView();
    }
    #endregion

    #region character
    void SpawnCharacter()
    {
        cView = CharacterManager.GetEmployee(characterDetails, CharSpawnRoot, 0f);
        // On the first spawn the details are read from the new character and kept for every later
        // SetupOutfit call.
        if (characterDetails == null)
        {
            characterDetails = cView.SpineHelperInstance.GetCharacterDetails();
        }

        cView.transform.localScale = Vector3.one * CharacterSpawnScale;
        cView.gameObject.layer = LayerMask.NameToLayer("UICharacter");
        
        cView.CharacterType = CharacterType.Employee;
        cView.SpineHelperInstance.FaceDirection(false);
        // The skin comes from element 0 of the employee list in SpineCacheDictionary, so that key
        // must exist with at least one entry.
        cView.SpineHelperInstance.SetSkin(SpineAssetCache.Instance.SpineCacheDictionary[CharacterType.Employee.ToString()][0].packedSkin);
        cView.DoIdle();
    }

    void ResetPreviewOutfit()
    {
        // Rebuilds the preview from the saved employee outfit and redresses the character, which
        // discards earlier trial picks.
        previewOutfit = new PlayerOutfitData(SaveData.CurrentShop.employeeOutfit);
        cView.SetupOutfit(previewOutfit, characterDetails);
    }

    public bool IsItemSelected(string s)
    {
        if (selectedEquipItem == null) { return false; }
        // Matches by item name, not by cell, so a recycled cell showing the same item still counts
        // as selected.
        return s == selectedEquipItem.wData.name;
    }

    public bool IsItemEquipped(WearableData wData)
    {
        // Reads the saved outfit's entry for the item's slot, never the preview, so a previewed
        // item is not reported as equipped.
        return SaveData.CurrentShop.employeeOutfit.equippedWearables[wData.slot] == wData.name;
    }
    #endregion


    #region Button Handling
    public void BtnHead() { TransitionToEquip(Slot.head); }
    public void BtnTorso() { TransitionToEquip(Slot.torso); }
    public void BtnLegs() { TransitionToEquip(Slot.leg); }
    public void BtnFeet() { TransitionToEquip(Slot.foot); }


    void TransitionToEquip(Slot s)
    {
        buttonsCG.DOFade(0f, 0.25f);
        // Input is cut at once rather than after the 0.25 s fade, so the buttons cannot be pressed
        // again during the transition.
        buttonsCG.interactable = false;

        // Torso and foot give -1 and head and leg give +1; with a target of 200, Feet moves all
        // three pieces to x = -200.
        float direction = (s == Slot.torso || s == Slot.foot ? -1f : 1f);

        float directionMultiplyPosition = direction * DresserTargetPosition;
        mirrorRect.DOLocalMoveX(directionMultiplyPosition, 0.5f).SetEase(Ease.OutCubic);
        podiumRect.DOLocalMoveX(directionMultiplyPosition, 0.5f).SetEase(Ease.OutCubic);
        roofShineRect.DOLocalMoveX(directionMultiplyPosition, 0.5f).SetEase(Ease.OutCubic);

        equipView.ShowView(s);
    }

    public void CloseEquip()
    {
        equipView.CloseView();

        mirrorRect.DOLocalMoveX(0f, 0.5f).SetEase(Ease.OutCubic);
        podiumRect.DOLocalMoveX(0f, 0.5f).SetEase(Ease.OutCubic);
        roofShineRect.DOLocalMoveX(0f, 0.5f).SetEase(Ease.OutCubic);

        // The fade-in takes 0.5 s, twice the fade-out, but the buttons accept input again
        // immediately.
        buttonsCG.DOFade(1f, 0.5f);
        buttonsCG.interactable = true;

        // The selection is cleared before UpdateView, so the preview reset and later highlight
        // checks see no pick.
        selectedEquipItem = null;
        UpdateView();
    }

    public void SelectEquipItem(EquipCellView equipCell)
    {
        // Only one cell keeps the select highlight, so the previous cell is cleared first.
        if (selectedEquipItem != null)
        {
            selectedEquipItem.Deselect();
        }

        selectedEquipItem = equipCell;

        // Compared against saved data, so the disabled tint on the equip button shows only when
        // the picked item is already worn.
        var isEquipped = selectedEquipItem.wData.name == SaveData.CurrentShop.employeeOutfit.equippedWearables[selectedEquipItem.wData.slot];
        equipView.equipBtnDisabledTint.enabled = isEquipped;

        // Only the preview changes here. This is the one SetupOutfit call in the screen that
        // passes a third argument, true.
        previewOutfit.equippedWearables[equipCell.wData.slot] = equipCell.wData.name;
        cView.SetupOutfit(previewOutfit, characterDetails, true);
    }

    public void OnEquipButton()
    {
        // Commits only when a cell is picked and not already worn; every other case falls through
        // to the error sound.
        if (selectedEquipItem != null)
        {
            var isEquipped = selectedEquipItem.wData.name == SaveData.CurrentShop.employeeOutfit.equippedWearables[selectedEquipItem.wData.slot];
            if (!isEquipped)
            {
                PlayerOutfitManager.EquipItemToEmployee(selectedEquipItem.wData);
                // After equipping, the preview is rebuilt from the new saved outfit and the button
                // is tinted as equipped. Visible cells are then refreshed so the highlights move,
                // and the stat panel is redrawn.
                ResetPreviewOutfit();
                equipView.equipBtnDisabledTint.enabled = true;
                equipView.scollController.RefreshActiveData();
                dresserView.UpdateView();
                return;
            }
        }

        AudioController.Play("error");
    }
    #endregion
}
