/*
 * Offers inspector buttons, drawn by Odin, that call into SpineHelper, CharacterView and the
 * SkeletonAnimation to try animations, skins, wearables, outfits and movement on a character in a
 * scene. Exposing skeletonDataAsset through IHasSkeletonDataAsset lets the spine-unity slot and
 * attachment pickers list names from that asset.
 */
using Sirenix.OdinInspector;
using Spine.Unity;
using UnityEngine;

public class SpineTestHelper : MonoBehaviour, IHasSkeletonDataAsset
{
    public SkeletonDataAsset skeletonDataAsset;

    public CharacterView CharacterViewInstance;
    public SpineHelper SpineHelperInstance;
    public SkeletonAnimation SkeletonAnimationInstance;

    public Transform positionToWalkTo;
    public float speed;
    public bool IsSpeedBased;

    public string AnimationToPlay;
    public bool ShouldAnimationLoop;
    public OutfitParameter OutfitToEquip;

    SkeletonDataAsset IHasSkeletonDataAsset.SkeletonDataAsset { get { return skeletonDataAsset; } }

    [Spine.Unity.SpineSlot("", "", false, true, false)]
    public string slot;

    /// <summary>
    /// The attachment picker reads its slot from the field named "slot", so the two fields must
    /// keep matching names.
    /// </summary>
    [Spine.Unity.SpineAttachment(true, false, false, "slot", "", "", true, false)]
    public string slotKey = string.Empty;

    public WearableResource wearableResourceToAdd;

    public string customSkinName = string.Empty;

    [Sirenix.OdinInspector.Button("Play animation")]
    void playAnimation()
    {
        // Plays on layer 0 with looping always on.
        SkeletonAnimationInstance.AnimationState.SetAnimation(0, AnimationToPlay, true);
    }

    [Sirenix.OdinInspector.Button("Refresh Skin")]
    void RefreshSkinTest()
    {
        SpineHelperInstance.RefreshSkeletonAttachments();
    }

    [Sirenix.OdinInspector.Button("Apply Custom Skin")]
    void ApplyCustomSkin()
    {
        SpineHelperInstance.ApplySkin(customSkinName);
    }

    [Sirenix.OdinInspector.Button("Remove Wearable from Slot")]
    void RemoveWearable()
    {
        // RemoveWearable only edits the skin, so the refresh is needed before the change shows.
        SpineHelperInstance.RemoveWearable(slot, slotKey);
        RefreshSkinTest();
    }

    [Sirenix.OdinInspector.Button("Apply Default Skin")]
    void ApplyDefaultSkin()
    {
        SpineHelperInstance.ApplyDefaultSkin();
    }

    [Sirenix.OdinInspector.Button("Add Wearable Resource")]
    void AddWearable()
    {
        SpineHelperInstance.SetOutfitSingle(wearableResourceToAdd);
    }

    [Sirenix.OdinInspector.Button("Add Outfit Resource")]
    void AddOutfit()
    {
        CharacterViewInstance.SetRandomOutfit(OutfitToEquip, true, true);
    }

    [Sirenix.OdinInspector.Button("Walk to Transform")]
    void WalkToPosition()
    {
        CharacterViewInstance.MoveToPosition(positionToWalkTo.position, speed, IsSpeedBased, null);
    }
}
