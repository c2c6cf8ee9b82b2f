/*
 * Shows one wearable item for crafting. CreatePopup gets the screen from UIScreenManager and then
 * passes the item to ShowItem. Show resets the craft area, spawns a character view from the pool
 * and starts the entrance transition one frame later. ShowItem fills the banners, dresses the
 * character in a preview outfit and hands the item to the craft area and the stats list.
 * CraftClicked runs the delivery checks before crafting. Closing hides the character and plays the
 * exit transition; TransitionOutComplete removes the screen, and OnDestroy returns the character
 * to the pool.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;
using TMPro;
using PlayFab;
using PlayFab.ClientModels;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using MarkLight.Views.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using I2.Loc;
public class CraftPopup : UIScreenManager.UIScreen
{
    public TransitionHelper TransitionHelper;
    public CraftPopupCraftArea CraftArea;

    [BoxGroup("Layout")]
    public TextMeshProUGUI BannerTitle;
    [BoxGroup("Layout")]
    public TextMeshProUGUI BannerRarity;
    [BoxGroup("Layout")]
    public Localize BannerTitleLoc;
    [BoxGroup("Layout")]
    public Localize BannerRarityLoc;
    [BoxGroup("Layout")]
    public GameObject CloseButtonRoot;
    [BoxGroup("Layout")]
    public RectTransform CraftItemHorizListRect;

    [BoxGroup("Character")]
    public RectTransform CharSpawnRoot;
    [BoxGroup("Character")]
    public float CharacterSpawnScale;
    [BoxGroup("Stats")]
    public StatsScrollController scollController;
    [BoxGroup("FTE")]
    public CraftTutorial tutorial;
    [System.NonSerialized]
    public WearableData wData;
    [System.NonSerialized]
    public CharacterView cView;

    PlayerOutfitData previewOutfit;

    public static void CreatePopup(WearableData data)
    {
        // The returned screen gets its item only after this call, so anything that runs inside
        // Show cannot read wData yet.
        CraftPopup newPopup = UIScreenManager.Instance.Show<CraftPopup>();
        newPopup.ShowItem(data);
    }

    public override void Show()
    {
        CraftArea.Init();
        // Flags the horizontal item list so its layout is recalculated on the next layout pass
        // after the screen becomes visible.
        LayoutRebuilder.MarkLayoutForRebuild(CraftItemHorizListRect);

        base.Show();

        SpawnCharacter();

        // The transition is snapped to its start pose now, but TransitionIn waits one frame so the
        // rebuilt layout is in place before it animates.
        TransitionHelper.SetToStart();
        CoroutineUtil.SimpleWaitFrame(() => 
        {
            TransitionHelper.TransitionIn();

            
        });


        tutorial.StartTutorial();

    }

    protected override void OnDestroy()
    {
        // The character came from M8.PoolController, so it is released back to the pool rather
        // than destroyed; clearing the field stops a second release.
        if (cView != null)
        {
            M8.PoolController.ReleaseAuto(cView.transform);
            cView = null;
        }
        base.OnDestroy();
    }

    public void BtnClose()
    {
        // Hides the character at once, while the rest of the popup animates out.
        CharSpawnRoot.gameObject.SetActive(false);

        TransitionHelper.TransitionOut();
    }
    /// <summary>
    /// BtnClose only starts the exit transition, so the screen is removed here and not there.
    /// </summary>
    public void TransitionOutComplete()
    {
        RemoveSelf();
    }

    /// <summary>
    /// A null item removes the popup instead of showing an empty one.
    /// </summary>
    void ShowItem(WearableData data)
    {
        wData = data;
        if (wData != null)
        {
            BannerTitleLoc.SetTerm(wData.GetItemNameLoc());
            BannerRarityLoc.SetTerm("TODO");

            BannerTitle.color = Color.white;
            BannerRarity.color = Color.white;

            // Must run after SpawnCharacter has set cView, otherwise no preview is applied.
            SetCraftableItemOnCharacter(wData);
            CraftArea.Show(wData);

            scollController.SetData(data);
        } else
        {
            RemoveSelf();
        }
    }

    void SpawnCharacter()
    {
        CharacterDetails charDetails = null;
        cView = CharacterManager.GetEmployee(charDetails, CharSpawnRoot);
        if (charDetails == null)
        {
            charDetails = cView.SpineHelperInstance.GetCharacterDetails();
        }

        // The pooled view is rescaled and put on the "UICharacter" layer, so it renders as part of
        // this popup.
        cView.transform.localScale = Vector3.one * CharacterSpawnScale;
        cView.gameObject.layer = LayerMask.NameToLayer("UICharacter");
        cView.CharacterType = CharacterType.Employee;

        cView.SpineHelperInstance.FaceDirection(false);
        cView.DoIdle();

    }

    void SetCraftableItemOnCharacter(WearableData wData)
    {
        if (cView != null)
        {
            // Builds the preview from the saved employee outfit, then puts this item's name into
            // the item's own slot so the character wears it.
            previewOutfit = new PlayerOutfitData(SaveData.CurrentShop.employeeOutfit);

            previewOutfit.equippedWearables[wData.slot] = wData.name;
            // refreshScore is false, so the preview does not change the shop score.
            cView.SetupOutfit(previewOutfit, buffCheck: true, refreshScore: false);
        }


    }

    public void CraftClicked()
    {
        if (wData == null)
        {
            return;
        }

        // Checks run in this order: item already ordered, then no free delivery slot, then the
        // craft itself. Each failed check closes the popup and shows an error popup keyed by
        // localization terms.
        if (DeliveryController.IsPendingDelivery(wData.name))
        {
            BtnClose();
            UISimplePopup.Spawn("POPUPS/ALREADY_ON_ORDER_TITLE", "POPUPS/ALREADY_ON_ORDER_DESC", null, "error");
            return;
        }

        if (!DeliveryController.HasAvailableSlot())
        {
            //does not have a slot. show popup.
            BtnClose();
            UISimplePopup.Spawn("POPUPS/NO_SLOTS_LEFT_TITLE", "POPUPS/NO_SLOTS_LEFT_DESC", null, "error");
            return;
        }

        // DoCraft returns false when the craft fails. On success the delivery slot index is passed
        // to the animation, which later flies the package to that slot.
        if (CraftingController.DoCraft(wData))
        {
            //Do Pending Delivery Craft Animation
            int deliverySlot = DeliveryController.SetupDelivery(wData);
            CraftArea.DoCraftAnimation(wData, deliverySlot);

            CollectionPopup.TryRefresh();
        } else
        {
            //Failed craft
            AudioController.Play("error_normal");
        }


    }


}
