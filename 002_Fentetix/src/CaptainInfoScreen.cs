/*
 * Shows the detail screen for one captain card. Show brings up the header menu and slides the
 * mirror, podium and roof shine sideways. AssignData must then be called: it stores the card,
 * fills the card view, spawns the captain's character and calls UpdateView. UpdateView builds
 * localization terms from the card id, tints the banner, background and carpet by rarity, and
 * sends summed stat values for the current level to dresserView, plus the next level's values when
 * an upgrade is possible. The spawned character view is handed back to the pool when the screen is
 * destroyed.
 */
using DG.Tweening;
using Fentetix;
using I2.Loc;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CaptainInfoScreen : UIScreenManager.UIScreen
{
    [Sirenix.OdinInspector.BoxGroup("Layout")]
    public RectTransform mirrorRect;
    [Sirenix.OdinInspector.BoxGroup("Layout")]
    public RectTransform podiumRect;
    [Sirenix.OdinInspector.BoxGroup("Layout")]
    public RectTransform roofShineRect;
    [Sirenix.OdinInspector.BoxGroup("Layout")]
    public Image cityIcon;
    [Sirenix.OdinInspector.BoxGroup("Layout")]
    public TextMeshProUGUI BannerTitleText;
    [Sirenix.OdinInspector.BoxGroup("Layout")]
    public TextMeshProUGUI BannerLevelText;

    [Sirenix.OdinInspector.BoxGroup("Layout")]
    public Localize BannerTitleLoc;
    [Sirenix.OdinInspector.BoxGroup("Layout")]
    public Localize CityNameLoc;

    [Sirenix.OdinInspector.BoxGroup("CardLayout")]
    public Localize Subtitle;
    [Sirenix.OdinInspector.BoxGroup("CardLayout")]
    public Localize Description;
    [Sirenix.OdinInspector.BoxGroup("CardLayout")]
    public Localize Likes;
    [Sirenix.OdinInspector.BoxGroup("CardLayout")]
    public Localize Dislikes;
    [Sirenix.OdinInspector.BoxGroup("CardLayout")]
    public Localize Quote;
    [Sirenix.OdinInspector.BoxGroup("CardLayout")]
    public Localize Age;

    [Sirenix.OdinInspector.BoxGroup("CardLayout")]
    public UICardView cardView;
    [Sirenix.OdinInspector.BoxGroup("CardLayout")]
    public Image cardBackgroundImage;
    [Sirenix.OdinInspector.BoxGroup("CardLayout")]
    public Image carpetImage;
    [Sirenix.OdinInspector.BoxGroup("CardLayout")]
    public Button upgradeButton;

    [Sirenix.OdinInspector.BoxGroup("Stats")]
    public DresserStatAreaView dresserView;

    [Sirenix.OdinInspector.BoxGroup("Character")]
    public RectTransform CharSpawnRoot;
    [Sirenix.OdinInspector.BoxGroup("Character")]
    public float CharacterSpawnScale;
    [System.NonSerialized]
    public CharacterView cView;

    private float DresserTargetPosition;

    [NonSerialized]
    public EquipCellView selectedEquipItem = null;

    private PlayerOutfitData previewOutfit;
    private CharacterDetails characterDetails = null;
    private CardData m_data;
    public override void Show()
    {
        base.Show();

        MainGUI.ShowMenu(MainGUIConfig.HeaderWithDismiss);

        // The slide target is a quarter of the mirror's current width: an 800-wide mirror gives
        // 200 local units. TransitionToEquip reads this value, so it has to be set before that
        // call.
        DresserTargetPosition = (mirrorRect.rect.width / 4f);
        TransitionToEquip(Slot.torso);
    }

    public void AssignData(CardData data)
    {
        // Null data is ignored, so any card and character already on screen stay as they are.
        if (data == null)
        {
            return;
        }

        m_data = data;

        // Card
        cardView.AssignCard(m_data);

        // Character
        SpawnCharacter();

        UpdateView();
    }

    protected override void OnDestroy()
    {
        // The captain view is released through the pool controller before base teardown, instead
        // of being destroyed along with the screen.
        if (cView != null)
            M8.PoolController.ReleaseAuto(cView.transform);

        base.OnDestroy();
    }

    public void UpdateView()
    {
        // Until AssignData has stored a card, UpdateView does nothing, so it can be called at any
        // time.
        if (m_data == null)
        {
            return;
        }

        // Only an equipped captain sets the city icon. Otherwise the city name shows the empty
        // term, and the icon keeps its previous sprite.
        if (m_data.CurrentlyEquipped == true)
        {
            cityIcon.sprite = SpriteDataMapping<CityIcons>.Instance.GetIcon(m_data.CurrentShop);
            CityNameLoc.SetTerm("CITY/" + m_data.CurrentShop);
        }
        else
        {
            CityNameLoc.SetTerm("DEFAULT/EMPTY");
        }

        // Every captain term follows the form "CAPTAINS/<id>_<FIELD>", so for an id of abc the
        // banner term is "CAPTAINS/abc_NAME".
        BannerTitleLoc.SetTerm("CAPTAINS/" + m_data.id + "_NAME");
        BannerLevelText.text = "Level " + m_data.saveData.level;
        BannerTitleText.color = ColorConstants.GetColorForRarity_Light(m_data.rarity);

        cardBackgroundImage.color = ColorConstants.GetColorForRarity_Light(m_data.rarity);
        carpetImage.color = ColorConstants.GetColorForRarity_Light(m_data.rarity);

        Subtitle.SetTerm("CAPTAINS/" + m_data.id + "_SUBTITLE");
        Description.SetTerm("CAPTAINS/" + m_data.id + "_DESCRIPTION");
        Likes.SetTerm("CAPTAINS/" + m_data.id + "_LIKES");
        Dislikes.SetTerm("CAPTAINS/" + m_data.id + "_DISLIKES");
        Quote.SetTerm("CAPTAINS/" + m_data.id + "_QUOTE");
        Age.SetTerm("CAPTAINS/" + m_data.id + "_AGE");

        cardView.UpdateView();

        // When no upgrade is possible, the button is hidden and no next-level preview is built.
        bool canUpgrade = m_data.CanUpgrade();
        upgradeButton.gameObject.SetActive(canUpgrade);

        // Stats
        Dictionary<Stat, float> currentStats = new Dictionary<Stat, float>();
        // Several pairings may name the same stat. TryGetValue yields 0 for a stat not yet seen,
        // so the values add up: two pairings giving 2 and 3 at the current level store 5.
        for (int i = 0; i < m_data.statPairings.Length; i++)
        {
            float currentValue = 0;
            currentStats.TryGetValue(m_data.statPairings[i].GetStat(), out currentValue);

            currentStats[m_data.statPairings[i].GetStat()] = currentValue + m_data.statPairings[i].GetModiferValue(m_data.saveData.level);
        }
        // The preview stays null when no upgrade is possible, and dresserView receives it as null.
        Dictionary<Stat, float> statPreview = null;
        if (canUpgrade)
        {
            statPreview = new Dictionary<Stat, float>();
            // The preview holds the next level's value per stat. As with the current stats,
            // duplicate stats are summed.
            for (int i = 0; i < m_data.statPairings.Length; i++)
            {
                float previewValue = 0;
                statPreview.TryGetValue(m_data.statPairings[i].GetStat(), out previewValue);

                statPreview[m_data.statPairings[i].GetStat()] = previewValue + m_data.statPairings[i].GetModiferValue(m_data.saveData.level + 1);
            }
        }
        // The card's single ability is wrapped in a one-item list.
        dresserView.UpdateView(currentStats, statPreview, new List<AbilityEnum> { m_data.ability });
    }

    private void SpawnCharacter()
    {
        cView = CharacterManager.GetCaptain(m_data.id, CharSpawnRoot, 0);
        if (characterDetails == null)
        {
            // Character details are taken only from the first spawned view and are reused for
            // every later spawn.
            characterDetails = cView.SpineHelperInstance.GetCharacterDetails();
        }

        cView.transform.localScale = Vector3.one * CharacterSpawnScale;
        cView.gameObject.layer = LayerMask.NameToLayer("UICharacter");
        cView.CharacterType = CharacterType.Captain;
        cView.SpineHelperInstance.FaceDirection(false);
        cView.DoIdle();
    }

    private void ResetPreviewOutfit()
    {
        // The preview outfit copies the current shop's employee outfit. This needs cView and
        // characterDetails, so SpawnCharacter must have run first.
        previewOutfit = new PlayerOutfitData(SaveData.CurrentShop.employeeOutfit);
        cView.SetupOutfit(previewOutfit, characterDetails, false, false);
    }

    public bool IsItemSelected(string s)
    {
        if (selectedEquipItem == null)
            return false;

        // A wearable counts as selected when its name matches the selected cell's wearable. The
        // result is false when no cell is selected.
        return s == selectedEquipItem.wData.name;
    }

    public bool IsItemEquipped(WearableData wData)
    {
        return SaveData.CurrentShop.employeeOutfit.equippedWearables[wData.slot] == wData.name;
    }

    public void OnUpgrade()
    {
        if (m_data == null)
        {
            return;
        }

        // The count is read before Upgrade so the card view can animate from the old count to the
        // new one, against CountForUpgrade, over 0.5 seconds. UpdateView runs whether or not the
        // upgrade succeeded.
        int currentCards = m_data.saveData.count;
        if (m_data.Upgrade())
        {
            cardView.IncreaseCardCount(currentCards, m_data.saveData.count, m_data.CountForUpgrade(), .5f);
        }
        UpdateView();
    }

    private void TransitionToEquip(Slot s)
    {
        var localTargetPosition = 1 * DresserTargetPosition;
        // The mirror, podium and roof shine move together to the same local x, each over 0.5
        // seconds with OutCubic easing.
        mirrorRect.DOLocalMoveX(localTargetPosition, .5f).SetEase(Ease.OutCubic);
        podiumRect.DOLocalMoveX(localTargetPosition, .5f).SetEase(Ease.OutCubic);
        roofShineRect.DOLocalMoveX(localTargetPosition, .5f).SetEase(Ease.OutCubic);
    }
}
