/*
 * Dresses and animates one Spine character. It builds a per-instance skin from a base skin chosen
 * by gender and skin tone, swaps attachments for wearable sprites, can repack the result into one
 * texture, and plays animations on it. One of the Init variants must run first: it initializes the
 * SkeletonAnimation, caches its skeleton, subscribes the complete handler and sets CurrentSkin.
 * Outfit methods edit CurrentSkin (usually a clone), and ApplySkin then assigns it to the skeleton
 * and refreshes the attachments. CurrentGender, CurrentSkinTone, CurrentHair and CurrentEquips
 * record what was applied, so GetCharacterDetails can rebuild the look later.
 */
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using Spine.Unity.Modules.AttachmentTools;
using Spine;
using System;

[ExecuteInEditMode()]
public class SpineHelper : MonoBehaviour
{
    public SkeletonAnimation SkeletonAnimationInstance;

    public Material EditorMaterial;
    public Material RuntimeMaterial;

    public bool IsCharacter;

    private Skin CurrentSkin;
    private Skeleton SkeletonInstance;
    private SkeletonData SkeletonData;

    public SkinToneController.CharacterSkin CurrentSkinTone;
    public CharacterGender CurrentGender;
    public WearableResource CurrentHair;

    public OutfitParameter EmptyOutfit;

    /// <summary>
    /// Only a repacking ApplySkin sets this. Later non-repacking calls still put this last texture
    /// into their package.
    /// </summary>
    public Texture2D RepackedTexture;

    /// <summary>
    /// Each non-hair wearable applied is appended here, and only ClearAttachments empties the list,
    /// so applying the same wearable twice lists it twice.
    /// </summary>
    public List<WearableResource> CurrentEquips = new List<WearableResource>();

    /// <summary>
    /// Set once any Init runs; the parameterless Init returns early when it is already set.
    /// </summary>
    private bool hasSkinInit;
    private Action CompleteHandlerAction;
    private int counter;
    private void OnEnable()
    {
    }

    /// <summary>
    /// Resetting slots to the setup pose and then reapplying the animation state makes a newly
    /// assigned skin's attachments show, while the current animation keeps the slots it keys.
    /// Nothing happens before the skeleton is built.
    /// </summary>
    public void RefreshSkeletonAttachments()
    {
        if (SkeletonAnimationInstance.Skeleton != null)
        {
            SkeletonAnimationInstance.Skeleton.SetSlotsToSetupPose();
            SkeletonAnimationInstance.AnimationState.Apply(SkeletonAnimationInstance.Skeleton);
        }
    }

    /// <summary>
    /// Writes to the skeleton cached by Init, so an Init call must come first.
    /// </summary>
    public void FaceDirection(bool faceRight)
    {
        SkeletonInstance.flipX = faceRight;
    }

    /// <summary>
    /// Unless forced, a matching animation still running on the layer is kept and returned as it
    /// is, so shouldLoop has no effect on it. A different or finished animation makes StopAnimation
    /// clear every track, not only this layer, before the new one is set. Forcing skips this check
    /// and sets the animation over the current one.
    /// </summary>
    public TrackEntry PlayAnimationString(string animationToPlay, bool shouldLoop, bool shouldForce = false, int layer = 0, Action onAnimationComplete = null)
    {
        TrackEntry currentEntry = null;

        if (!shouldForce)
        {
            currentEntry = SkeletonAnimationInstance.AnimationState.GetCurrent(layer);
            
            if (currentEntry != null)
            {
                if (currentEntry.Animation.Name != animationToPlay || currentEntry.IsComplete)
                {
                    StopAnimation();
                    currentEntry = null;
                }
            }
        }

        if (currentEntry == null)
        {
            currentEntry = SkeletonAnimationInstance.AnimationState.SetAnimation(layer, animationToPlay, shouldLoop);
        }

        // ClearCompleteDelegate runs first. A handler is then added that calls onAnimationComplete
        // on each completion; for a non-looping entry the handler also calls
        // ClearCompleteDelegate, so the callback fires once.
        if(onAnimationComplete != null)
        {
            currentEntry.ClearCompleteDelegate();
            currentEntry.Complete += delegate (TrackEntry tEntry) 
            {
                if(!tEntry.loop)
                    tEntry.ClearCompleteDelegate();

                onAnimationComplete(); 
            };
        }

        return currentEntry;
    }

    public void StopAnimation()
    {
        SkeletonAnimationInstance.AnimationState.ClearTracks();
        // Returns bones and slots to the setup pose so nothing stays posed from the cleared
        // animations.
        SkeletonAnimationInstance.skeleton.SetToSetupPose();
    }

    public void SetCompleteHandler(Action handler)
    {
        this.CompleteHandlerAction = handler;
        SubscribeCompleteHandler();
    }

    private void SubscribeCompleteHandler()
    {
        // Before the SkeletonAnimation is initialized there is no state. SetCompleteHandler still
        // stores the action, and a later Init subscribes it.
        if (SkeletonAnimationInstance == null || SkeletonAnimationInstance.AnimationState == null)
            return;

        // Removing before adding keeps a single subscription when both Init and SetCompleteHandler
        // call this. The handler is attached to the whole AnimationState, so a completion on any
        // track triggers it.
        SkeletonAnimationInstance.AnimationState.Complete -= HandleComplete;
        SkeletonAnimationInstance.AnimationState.Complete += HandleComplete;
    }

    void HandleComplete(TrackEntry trackEntry)
    {
        if(CompleteHandlerAction != null)
            CompleteHandlerAction();
    }

    /// <summary>
    /// Init returns at once if the helper is already initialized. The default skin is assigned
    /// directly, without a clone.
    /// </summary>
    public void ApplyDefaultSkin()
    {
        Init(); 

        string skinName = GetDefaultSkin();
        CurrentSkin = SkeletonAnimationInstance.skeleton.Data.FindSkin(skinName);

        ApplySkin(false);
    }
    /// <summary>
    /// Empties the equipment record and reloads the bare gender and skin-tone skin, which drops
    /// every attachment that wearables had swapped in. The CurrentHair field is left as it is.
    /// </summary>
    public void ClearAttachments()
    {
        CurrentEquips.Clear();

        CharacterDetails cDetails = GetCharacterDetails();
        ApplySkinTone(cDetails);
    }

    public void ApplySkin(string skinName)
    {
        if(!hasSkinInit)
            Init();

        Skin foundSkin = SkeletonAnimationInstance.Skeleton.Data.FindSkin(skinName);
        // Cloning keeps later attachment swaps off the skin stored in the skeleton data. A missing
        // name leaves CurrentSkin null.
        CurrentSkin = foundSkin == null ? null : SkinUtilities.GetClone(foundSkin);
        ApplySkin(false);
    }

    public void ApplySkinTone(CharacterDetails characterDetails)
    {
        string skinName = GetGenderSkinStringFormatted(characterDetails.Gender, characterDetails.SkinTone);
        ApplySkin(skinName);
    }

    /// <summary>
    /// When repacking, the skin's attachments are repacked with EditorMaterial into
    /// RepackedTexture, the texture is compressed, and the repacked skin replaces CurrentSkin. The
    /// returned package holds the skin and RepackedTexture, with no material.
    /// </summary>
    public SpineAssetCache.SpinePackage ApplySkin(bool shouldRepackTextures = false)
    {
        Skin skinToUse = CurrentSkin;
        SpineAssetCache.SpinePackage spinePackage = new SpineAssetCache.SpinePackage();
        if (shouldRepackTextures)
        {
            Material tempMaterial;
            skinToUse = AtlasUtilities.GetRepackedSkin(CurrentSkin, "nonCacheSkin", EditorMaterial, out tempMaterial, out RepackedTexture, 512, 2, TextureFormat.RGBA32, false, true);
            RepackedTexture.Compress(false);
        }

        spinePackage.packedSkin = skinToUse;
        spinePackage.packedTexture = RepackedTexture;

        CurrentSkin = skinToUse;
        SkeletonAnimationInstance.Skeleton.skin = skinToUse;
        RefreshSkeletonAttachments();

        return spinePackage;
    }

    /// <summary>
    /// Builds the base skin name from the gender name, an underscore and the skin tone name. The
    /// skeleton data must hold a skin with exactly this name for the lookups to find one.
    /// </summary>
    public static string GetGenderSkinStringFormatted(CharacterGender cGender, SkinToneController.CharacterSkin skinTone)
    {
        return cGender.ToString() + "_" + skinTone;
    }

    /// <summary>
    /// Edits CurrentSkin only, so the skeleton must be refreshed before the change shows, as
    /// SpineTestHelper does.
    /// </summary>
    public void RemoveWearable(string slot, string slotKey)
    {
        int slotIndex = SkeletonInstance.FindSlotIndex(slot);
        SkinUtilities.RemoveAttachment(CurrentSkin, slotIndex, slotKey);
    }

    /// <summary>
    /// Assigns the given skin without cloning it, so later in-place edits (SetOutfitSingle with
    /// shouldSetSkin false) change that same object.
    /// </summary>
    public void SetSkin(Skin skinToSet)
    {
        CurrentSkin = skinToSet;
        SkeletonAnimationInstance.Skeleton.Skin = skinToSet;
        RefreshSkeletonAttachments();
    }

    /// <summary>
    /// Each captain skin name is repacked once and cached in SpineAssetCache. Later calls from any
    /// instance share that package, its skin included.
    /// </summary>
    public void SetSkin(string skinToSet)
    {
        Material packedMaterial = null;
        Texture2D packedTexture = null;
        SpineAssetCache.SpinePackage spinePackage = null;

        if (SpineAssetCache.Instance.CaptainSpineCacheDictionary.ContainsKey(skinToSet))
        {
            spinePackage = SpineAssetCache.Instance.CaptainSpineCacheDictionary[skinToSet];
        }
        else
        { 
            spinePackage = new SpineAssetCache.SpinePackage();

            spinePackage.packedSkin = AtlasUtilities.GetRepackedSkin(SkeletonAnimationInstance.Skeleton.Data.FindSkin(skinToSet), "captainSkin", EditorMaterial, out packedMaterial, out packedTexture, 512, 2, TextureFormat.RGBA32, false, true);
            packedTexture.Compress(false);

            spinePackage.packedTexture = packedTexture;
            spinePackage.packedMaterial = packedMaterial;

            SpineAssetCache.Instance.CaptainSpineCacheDictionary[skinToSet] = spinePackage;
        }

        CurrentSkin = spinePackage.packedSkin;
        SkeletonAnimationInstance.Skeleton.Skin = CurrentSkin;
        RefreshSkeletonAttachments();
    }

    /// <summary>
    /// Applies every default head resource of the given gender. Each call clones and reapplies the
    /// skin, and non-hair heads are added to CurrentEquips.
    /// </summary>
    private void ApplyGender(CharacterGender gender)
    {
        foreach (WearableResource wResource in Fentetix.ScriptableSingleton<WearableDefaultsScriptableObject>.Instance.DefaultHeadResources)
        {
            if (wResource.characterGender == gender)
            {
                SetOutfitSingle(wResource, true, false);
            }
        }
    }

    private void ApplyHair()
    {
        List<WearableResource> wearables = new List<WearableResource>();

        foreach (WearableResource wResource in Fentetix.ScriptableSingleton<WearableDefaultsScriptableObject>.Instance.DefaultHairResources)
        {
            // Reads as (gender-specific and matching CurrentGender) or not gender-specific,
            // because && binds tighter than ||.
            if (wResource.GenderSpecific && wResource.characterGender == CurrentGender || !wResource.GenderSpecific)
                wearables.Add(wResource);
        }

        // Random.Range with ints excludes the upper bound, so three matches give index 0, 1 or 2.
        // No matches leaves the list empty, and the index lookup then fails.
        int selectedIndex = UnityEngine.Random.Range(0, wearables.Count);

        SetOutfitSingle(wearables[selectedIndex], false);
    }

    /// <summary>
    /// Uses the same filter as ApplyHair, but takes the gender as an argument and touches no
    /// instance, so it can build skins without a character.
    /// </summary>
    private static WearableResource GetHairNoCharacter(CharacterGender characterGender)
    {
        List<WearableResource> wearables = new List<WearableResource>();

        foreach (WearableResource wResource in Fentetix.ScriptableSingleton<WearableDefaultsScriptableObject>.Instance.DefaultHairResources)
        {
            if (wResource.GenderSpecific && wResource.characterGender == characterGender || !wResource.GenderSpecific)
                wearables.Add(wResource);
        }

        int selectedIndex = UnityEngine.Random.Range(0, wearables.Count);

        return wearables[selectedIndex];
    }

    /// <summary>
    /// The hair is resolved by id through WearableManager and applied in its callback. With setSkin
    /// true, the callback clones and reapplies the skin itself, so it does not wait for a later
    /// ApplySkin.
    /// </summary>
    private void ApplyHair(CharacterDetails cDetails, bool setSkin = false)
    {
        WearableManager.GetWearableResourceAsync(cDetails.HairEquipped, delegate (WearableResource resource)
        {
            SetOutfitSingle(resource, setSkin);
        }, false);
    }

    public void Init(CharacterDetails cDetails)
    {
        // Passing !hasSkinInit rebuilds the SkeletonAnimation only on the first Init; later calls
        // keep it.
        SkeletonAnimationInstance.Initialize(!hasSkinInit);
        SubscribeCompleteHandler();
        hasSkinInit = true;
        SkeletonInstance = SkeletonAnimationInstance.skeleton;
        SkeletonData = SkeletonInstance.Data;

        CurrentGender = cDetails.Gender;
        CurrentSkinTone = cDetails.SkinTone;
        // Falls back to the SkeletonAnimation's initial skin name when no skin matches the gender
        // and tone, then clones whichever skin was found.
        CurrentSkin = SkeletonAnimationInstance.skeleton.Data.FindSkin(GetGenderSkinStringFormatted(cDetails.Gender, cDetails.SkinTone));

        if (CurrentSkin == null)
        {
            CurrentSkin = SkeletonAnimationInstance.skeleton.Data.FindSkin(GetDefaultSkin());
        }

        CurrentSkin = SkinUtilities.GetClone(CurrentSkin);

        // EmptyOutfit is laid on without applying it, while the hair callback applies the skin on
        // its own.
        SetOutfitNoSkin(EmptyOutfit);
        ApplyHair(cDetails, true);

        ApplySkin(false);
        RefreshSkeletonAttachments();
    }

    /// <summary>
    /// Picks one random wearable from each collection and edits CurrentSkin in place without
    /// applying it. A null outfit does nothing; an empty collection makes the index lookup fail.
    /// </summary>
    public void SetOutfitNoSkin(OutfitParameter outfitParameter)
    {
        if (outfitParameter == null)
            return;

        int randomIndex;

        foreach (OutfitParameter.WearableCollection wearableCollection in outfitParameter.WearableCollections)
        {
            randomIndex = UnityEngine.Random.Range(0, wearableCollection.WearableResources.Count);
            SetOutfitSingle(wearableCollection.WearableResources[randomIndex], false);
        }
    }

    /// <summary>
    /// Runs once per instance. For a character it picks a random gender and tone, clones the
    /// matching skin if one is found, and lays on EmptyOutfit and a random default hair. Otherwise,
    /// or when no skin was set, it uses the initial skin without cloning it, and it applies the
    /// skin at the end.
    /// </summary>
    public void Init()
    {
        if (hasSkinInit)
            return;

        SkeletonAnimationInstance.Initialize(true);
        SubscribeCompleteHandler();
        hasSkinInit = true;
        SkeletonInstance = SkeletonAnimationInstance.skeleton;
        SkeletonData = SkeletonInstance.Data;

        if (IsCharacter)
        {
            CurrentGender = SkinToneController.instance.GetRandomGender();
            CurrentSkinTone = SkinToneController.instance.GetRandomSkinTone();

            string skin_name = CurrentGender + "_" + CurrentSkinTone.ToString();

            CurrentSkin = SkeletonAnimationInstance.skeleton.Data.FindSkin(skin_name);
            if (CurrentSkin != null)
                CurrentSkin = SkinUtilities.GetClone(CurrentSkin);

            SetOutfitNoSkin(EmptyOutfit);
            ApplyHair();
        }

        if (CurrentSkin == null)
        {
            CurrentSkin = SkeletonAnimationInstance.skeleton.Data.FindSkin(GetDefaultSkin());
        }

        ApplySkin(false);
    }

    private string GetDefaultSkin()
    {
        return SkeletonAnimationInstance.initialSkinName;
    }

    /// <summary>
    /// Adds the given gender's default head wearables on top of the randomized character. The
    /// argument does not change CurrentGender, and SetOutfitSingle still uses CurrentGender for
    /// gender mapping.
    /// </summary>
    public void Init(CharacterGender gender)
    {
        Init();
        ApplyGender(gender);
        RefreshSkeletonAttachments();
    }

    /// <summary>
    /// ClearAttachments first resets to the current look. The target tone skin and hair are then
    /// applied, and the wearables are laid on with one final ApplySkin. The method returns null,
    /// and adds no outfit, when the details list no wearables.
    /// </summary>
    public SpineAssetCache.SpinePackage SetupFromCharacterDetails(CharacterDetails cDetails, bool repackTextures = false)
    {
        ClearAttachments();

        ApplySkinTone(cDetails);
        ApplyHair(cDetails, true);

        return SetOutfitMulti(cDetails.WearablesEquipped, false, repackTextures);
    }

    /// <summary>
    /// Static version of SetOutfitSingle that works on the skin passed in, using skeletonConfig's
    /// slot indices and the given material. With shouldSetSkin true it clones into the local
    /// parameter, so its edits never reach the caller's skin; the caller in this document passes
    /// false so the skin is edited in place. It records nothing and applies nothing.
    /// </summary>
    public static void SetOutfitSingleNoCharacter(Skin CurrentSkin,
                                                  Skeleton skeletonConfig,
                                                  CharacterGender CurrentGender,
                                                  Material materialToUse,
                                                  WearableResource wearableAsset,
                                                  bool shouldSetSkin = true,
                                                  bool shouldRepackSkinTextures = false)
    {
        if (wearableAsset == null)
            return;

        Material currentlyUsedMaterial = materialToUse;

        WearableResource tempWearableResource = null;


        if (shouldSetSkin)
            CurrentSkin = SkinUtilities.GetClone(CurrentSkin);

        if (wearableAsset != null)
        {
            tempWearableResource = wearableAsset;
            if (tempWearableResource.IsGenderMapped)
                tempWearableResource = wearableAsset.GetGenderWearableResource(CurrentGender);

            foreach (WearableDefinition wDefinition in tempWearableResource.WearableDefnitions)
            {
                int slotIndex = skeletonConfig.FindSlotIndex(wDefinition.slot);
                if (wDefinition.NoEquip)
                    continue;

                // Each definition replaces the existing attachment at that slot and key with a
                // copy remapped to the definition's sprite and the chosen material. A null result
                // leaves the old attachment in place.
                Attachment oldAttachment = CurrentSkin.GetAttachment(slotIndex, wDefinition.slotKey);
                Attachment remappedAttachment = oldAttachment.GetRemappedClone(wDefinition.sprite, currentlyUsedMaterial, false, true);

                if (remappedAttachment != null)
                    CurrentSkin.SetAttachment(slotIndex, wDefinition.slotKey, remappedAttachment);
            }

            // Removals are read from the asset as passed, not from its gender-mapped resource.
            foreach (WearableDefinition wDefinition in wearableAsset.SlotsToRemove)
            {
                int slotIndex = skeletonConfig.FindSlotIndex(wDefinition.slot);
                CurrentSkin.RemoveAttachment(slotIndex, wDefinition.slotKey);
            }
        }
    }

    /// <summary>
    /// Swaps a wearable's sprites into CurrentSkin and records it: hair replaces CurrentHair, and
    /// anything else is appended to CurrentEquips. With shouldSetSkin true it clones before editing
    /// and applies afterwards, repacking if asked. With false it edits CurrentSkin in place so that
    /// a batch can apply once.
    /// </summary>
    public void SetOutfitSingle(WearableResource wearableAsset, bool shouldSetSkin = true, bool shouldRepackSkinTextures = false)
    {
        if (wearableAsset == null)
            return;

        if (SkeletonInstance == null)
            Init();

        // Play mode uses RuntimeMaterial and edit mode uses EditorMaterial, because the component
        // also runs in the editor.
        Material currentlyUsedMaterial = Application.isPlaying ? RuntimeMaterial : EditorMaterial;

        WearableResource tempWearableResource = null;

        if (shouldSetSkin)
            CurrentSkin = SkinUtilities.GetClone(CurrentSkin);

        if (wearableAsset != null)
        {            
            tempWearableResource = wearableAsset;
            if (tempWearableResource.IsGenderMapped)
                tempWearableResource = wearableAsset.GetGenderWearableResource(CurrentGender);

            if(tempWearableResource.WearableSlot == Slot.hair)
                CurrentHair = tempWearableResource;
            else
                CurrentEquips.Add(tempWearableResource);

            foreach (WearableDefinition wDefinition in tempWearableResource.WearableDefnitions)
            {
                int slotIndex = SkeletonInstance.FindSlotIndex(wDefinition.slot);

                if (wDefinition.NoEquip)
                    continue;

                Attachment oldAttachment = CurrentSkin.GetAttachment(slotIndex, wDefinition.slotKey);
                
                Attachment remappedAttachment = oldAttachment.GetRemappedClone(wDefinition.sprite, currentlyUsedMaterial, false, true);

                
                if (remappedAttachment != null)
                    CurrentSkin.SetAttachment(slotIndex, wDefinition.slotKey, remappedAttachment);
            }

            // As in the static version, the slots to remove come from wearableAsset itself.
            foreach (WearableDefinition wDefinition in wearableAsset.SlotsToRemove)
            {
                int slotIndex = SkeletonInstance.FindSlotIndex(wDefinition.slot);
                CurrentSkin.RemoveAttachment(slotIndex, wDefinition.slotKey);
            }
        }

        if (shouldSetSkin)
            ApplySkin(shouldRepackSkinTextures);
    }

    /// <summary>
    /// Clones once, lays on every wearable without applying, then applies a single time. This way n
    /// wearables cost one clone and at most one repack instead of n. A null or empty list returns
    /// null before freshEquip can clear anything.
    /// </summary>
    public SpineAssetCache.SpinePackage SetOutfitMulti(List<WearableResource> wearableResources, bool freshEquip = false, bool shouldRepackTextures = false)
    {
        if (wearableResources == null || wearableResources.Count == 0)
            return null;

        if (freshEquip)
            ClearAttachments();

        CurrentSkin = SkinUtilities.GetClone(CurrentSkin);
        foreach (WearableResource wearableAsset in wearableResources)
            SetOutfitSingle(wearableAsset, false);

        return ApplySkin(shouldRepackTextures);
    }

    /// <summary>
    /// Builds a packaged skin for a gender and tone without any SpineHelper instance. It clones the
    /// base skin from SpineAssetCache's skeleton data, adds a random default hair, and lays on
    /// every wearable in place. It can also repack the result with materialToUse and compress the
    /// texture.
    /// </summary>
    public static SpineAssetCache.SpinePackage SetOutfitMultiNoCharacter(List<WearableResource> wearableResources,
                                                                         CharacterGender characterGender,
                                                                         SkinToneController.CharacterSkin skinTone,
                                                                         Material materialToUse,
                                                                         out Texture2D packedTexture,
                                                                         out Material packedMaterial,
                                                                         bool freshEquip = false,
                                                                         bool shouldRepackTextures = false)
    {
        Skin CurrentSkin = SkinUtilities.GetClone(SpineAssetCache.Instance.SkeletonInstance.Data.FindSkin(GetGenderSkinStringFormatted(characterGender, skinTone)));
        SpineAssetCache.SpinePackage resultPackage = new SpineAssetCache.SpinePackage();

        packedTexture = null;
        packedMaterial = null;

        if (wearableResources == null)
            return null;

        // The hair is appended to the caller's own list, so that list grows by one on every call.
        wearableResources.Add(GetHairNoCharacter(characterGender));

        foreach (WearableResource wResource in wearableResources)
            SetOutfitSingleNoCharacter(CurrentSkin,
                                       SpineAssetCache.Instance.SkeletonInstance,
                                       characterGender,
                                       materialToUse,
                                       wResource,
                                       false,
                                       false);

        if (shouldRepackTextures)
        {
            CurrentSkin = AtlasUtilities.GetRepackedSkin(CurrentSkin,
                                                         "cacheSkin",
                                                         materialToUse,
                                                         out packedMaterial,
                                                         out packedTexture,
                                                         512,
                                                         2,
                                                         TextureFormat.RGBA32,
                                                         false, true);
            packedTexture.Compress(false);
        }

        // The package's material stays unset; packedMaterial is returned only through the out
        // parameter.
        resultPackage.packedTexture = packedTexture;
        resultPackage.packedSkin = CurrentSkin;

        return resultPackage;
    }

    /// <summary>
    /// Takes a snapshot of the current look. The wearable list is copied, so later equips do not
    /// change it, and no hair gives an empty hair id.
    /// </summary>
    public CharacterDetails GetCharacterDetails()
    {
        string hairId = CurrentHair == null ? string.Empty : CurrentHair.name;

        CharacterDetails cDetails = new CharacterDetails()
        {
            Gender = CurrentGender,
            SkinTone = CurrentSkinTone,

            HairEquipped = hairId,
            WearablesEquipped = new List<WearableResource>(CurrentEquips)
        };

        return cDetails;
    }
}
