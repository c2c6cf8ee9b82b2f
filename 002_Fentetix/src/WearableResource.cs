/*
 * Wearable assets tie a Spine skeleton data asset to a slot, a colour adjustment, gender and
 * skin-tone flags and per-attachment definitions. Gender variants are listed in genderWearableMap
 * and resolved through GetGenderWearableResource.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using Spine.Unity;

[CreateAssetMenu(menuName = "ScriptableObject/WearableResource")]
public class WearableResource : ScriptableObject, IHasSkeletonDataAsset
{
    public SkeletonDataAsset skeletonDataAsset;

    public ColorAdjustment ColorAdjustment;
    public Slot WearableSlot;

    public bool IsGenderMapped;
    public bool GenderSpecific;
    public CharacterGender characterGender;
    public bool SkinToneSpecific;
    public List<WearableDefinition> WearableDefnitions = new List<WearableDefinition>();
    public List<WearableGenderMapping> genderWearableMap = new List<WearableGenderMapping>();
    private Dictionary<CharacterGender, WearableResource> genderWearableDictionary = new Dictionary<CharacterGender, WearableResource>();
    public List<WearableDefinition> SlotsToRemove = new List<WearableDefinition>();


    SkeletonDataAsset IHasSkeletonDataAsset.SkeletonDataAsset => skeletonDataAsset;

    public WearableResource GetGenderWearableResource(CharacterGender characterGender)
    {

        // The lookup is built from genderWearableMap on the first call and not rebuilt afterwards,
        // so later edits to the list are not seen; a gender listed twice makes Add throw.
        if (genderWearableDictionary.Keys.Count == 0)
        {
            foreach (var mapping in genderWearableMap)
            {
                genderWearableDictionary.Add(mapping.characterGender, mapping.wearableResource);
            }
        }

        // A gender absent from the map throws KeyNotFoundException.
        return genderWearableDictionary[characterGender];
    }
}

[System.Serializable]
public class WearableDefinition
{
    public Sprite sprite;
    [SpineSlot]
    public string slot;
    /// <summary>
    /// Attachment choices are limited to the slot named in the slot field, within the current skin.
    /// </summary>
    [SpineAttachment(slotField: "slot", currentSkinOnly: true)]
    public string slotKey = string.Empty;
    public bool IsSkinToneLinked;

    public bool NoEquip;

}

[System.Serializable]
public class WearableGenderMapping
{
    public CharacterGender characterGender;
    public WearableResource wearableResource;
}
