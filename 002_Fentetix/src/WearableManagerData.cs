using Fentetix;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/WearableManagerData", fileName = "WearableManagerData")]
public class WearableManagerData : ScriptableSingleton<WearableManagerData>
{
    //Some resources aren't loaded delayed because they are only used in particular situations
    public WearableResource MegaPhoneResource;
    public WearableResource CoffeeCupResource;

    //Not used currently
    public OutfitParameter BoutiqueOwner;

    public WearableGameBalance gameBalance;

    /// <summary>
    /// Loaded on demand through DelayedAsset rather than referenced directly.
    /// </summary>
    [DelayedAssetType(typeof(WearableResource))]
    public List<DelayedAsset> HairResources = new List<DelayedAsset>();
}
