/*
 * Spawns pooled character views for customers, employees, zombies and the captain, and keeps a
 * reference to the current captain view. Every spawn goes through SpawnCharacter. It chooses the
 * parent, scale and pool prefab, initializes the spine helper, and then either reuses a cached
 * packed skin for the type or, for customers, builds a random shop outfit and caches its package.
 * The random outfit helpers pick one outfit parameter and one wearable per collection.
 */
using System;
using System.Collections.Generic;
using Fentetix;
using Newtonsoft.Json;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class CharacterDetails
{
    public CharacterGender Gender;
    public SkinToneController.CharacterSkin SkinTone;
    public string HairEquipped;
    /// <summary>
    /// Equipped wearables are excluded from JSON serialization, so only gender, skin tone and hair
    /// are written.
    /// </summary>
    [JsonIgnore]
    public List<WearableResource> WearablesEquipped;
}

public class CharacterManager : SingletonBehaviour<CharacterManager>
{
    /// <summary>
    /// Set through SetCaptain and returned by GetCaptainInstance. A null view passed to SetCaptain
    /// is ignored, so the previous captain stays.
    /// </summary>
    protected CharacterView m_captain;

    protected override void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        // Seeds Unity's random generator with the millisecond part of the clock, a value from 0 to
        // 999.
        Random.InitState(DateTime.Now.Millisecond);
    }

    public static CharacterView GetEmployee(CharacterDetails cDetails = null, Transform parentTransform = null, float scale = 0f)
    {
        CharacterView employee = SpawnCharacter(CharacterType.Employee, null, parentTransform, scale);
        return employee;
    }

    public static CharacterView GetCustomer(CharacterDetails cDetails, Transform parentTransform = null, float scale = 0f)
    {
        return SpawnCharacter(CharacterType.Customer, cDetails, parentTransform, scale);
    }

    public static CharacterView GetZombie(CharacterDetails cDetails, Transform parentTransform = null, float scale = 0f)
    {
        // Builds details of its own from a random gender, a zombie skin tone and one of the
        // default hair entries.
        var hairResources = WearableDefaultsScriptableObject.Instance.DefaultHairResources;

        CharacterDetails zombieDetails = new CharacterDetails();
        zombieDetails.Gender = SkinToneController.instance.GetRandomGender();
        zombieDetails.SkinTone = SkinToneController.instance.GetRandomZombieSkinTone();
        zombieDetails.HairEquipped = hairResources[Random.Range(0, hairResources.Count)].name;
        return SpawnCharacter(CharacterType.Zombie, zombieDetails, parentTransform, scale);
    }

    public static CharacterView GetCaptain(string captainSkin, Transform parentTransform = null, float scale = 0f)
    {
        CharacterView captain = SpawnCharacter(CharacterType.Captain, null, parentTransform, scale);
        // A null or empty skin name falls back to the defaultcaptain skin.
        if (string.IsNullOrEmpty(captainSkin)) {
            captainSkin = "defaultcaptain";
        }
        captain.SpineHelperInstance.SetSkin(captainSkin);
        return captain;
    }

    public static void SetCaptain(CharacterView characterView)
    {
        if (null != characterView) {
            Instance.m_captain = characterView;
        }
    }

    public static CharacterView GetCaptainInstance()
    {
        return Instance.m_captain;
    }

    public static CharacterView GetCustomerFromShop(string shopName)
    {
        CharacterView customer = SpawnCharacter(CharacterType.Customer, null, null, 0f);
        return customer;
    }

    public static List<WearableResource> GetRandomOutfit(List<OutfitParameter> outfitParameters, CharacterView characterView = null)
    {
        List<WearableResource> outfit = new List<WearableResource>();
        // An empty parameter list or collection throws, because Random.Range(0, 0) returns 0 and
        // indexing an empty list fails.
        OutfitParameter outfitParameter = outfitParameters[Random.Range(0, outfitParameters.Count)];
        if (characterView != null) {
            characterView.lastEquippedOutfit = outfitParameter.name;
        }

        // Takes one wearable per collection, so the outfit has as many entries as the chosen
        // parameter has collections.
        foreach (OutfitParameter.WearableCollection collection in outfitParameter.WearableCollections) {
            int index = Random.Range(0, collection.WearableResources.Count);
            outfit.Add(collection.WearableResources[index]);
        }
        return outfit;
    }

    public static WearableResource GetRandomOutfitForSlot(List<OutfitParameter> outfitParameters, Slot slotToCheck)
    {
        // Rolls a whole outfit and returns its first wearable for the slot, or null when the
        // chosen outfit has none.
        List<WearableResource> outfit = GetRandomOutfit(outfitParameters, null);
        foreach (WearableResource wearable in outfit) {
            if (wearable.WearableSlot == slotToCheck) {
                return wearable;
            }
        }
        return null;
    }

    private static CharacterView SpawnCharacter(CharacterType characterType, CharacterDetails cDetails = null, Transform parent = null, float scale = 0f)
    {
        Transform spawnParent = CanvasController.GetCanvasOfType(CanvasController.CanvasType.Main).transform;
        if (parent != null) {
            spawnParent = parent;
        }

        // A scale of 0 means the default of 18; any other value, including a negative one, is used
        // as given.
        float characterScale = scale == 0f ? 18f : scale;

        GameObject characterObject = null;
        if (characterType == CharacterType.Captain) {
            characterObject = M8.PoolController.Spawn("CharacterPool", "CaptainCharacter", "CaptainCharacter", spawnParent).gameObject;
        } else {
            characterObject = M8.PoolController.Spawn("CharacterPool", "BaseCharacter", "BaseCharacter", spawnParent).gameObject;
        }

        CharacterView characterView = characterObject.GetComponent<CharacterView>();
        characterView.CharacterType = characterType;
        characterView.SetShadow(true);
        characterObject.transform.localScale = new Vector3(characterScale, characterScale, characterScale);
        characterView.SetLayer(LayerMask.NameToLayer("GameLayer"));

        if (cDetails != null) {
            characterView.SpineHelperInstance.Init(cDetails);
        } else {
            characterView.SpineHelperInstance.Init();
        }

        // The cache is keyed by the character type's name, and the list is created on first use.
        var spineCache = SpineAssetCache.Instance.SpineCacheDictionary;
        string cacheKey = characterType.ToString();
        if (!spineCache.ContainsKey(cacheKey)) {
            spineCache.Add(cacheKey, new List<SpineAssetCache.SpinePackage>());
        }

        // Once five packages exist for this type, a random cached packed skin is reused instead of
        // building an outfit. Below five, only customers get a new random shop outfit, and its
        // package is added. The customer cache therefore fills to five and stops growing at this
        // point.
        if (spineCache[cacheKey].Count >= 5) {
            characterView.SpineHelperInstance.SetSkin(spineCache[cacheKey][Random.Range(0, spineCache[cacheKey].Count)].packedSkin);
        } else if (characterType == CharacterType.Customer) {
            var shopOutfits = ShopSkinManager.currSkin.ShopOutfits;
            SpineAssetCache.SpinePackage package = characterView.SetRandomOutfit(shopOutfits[Random.Range(0, shopOutfits.Count)], true, true);
            if (package != null) {
                spineCache[cacheKey].Add(package);
            }
        }

        return characterView;
    }

    /// <summary>
    /// Describes one animator parameter; the flags say which value type it holds.
    /// </summary>
    [Serializable]
    public struct AnimationVariableMapping
    {
        public bool isBool;
        public bool isFloat;
        public bool isInt;
        public string AnimationVariable;
        public CharacterAnimationType CharacterAnimationType;
    }

    [Serializable]
    public struct CustomerWorldMapping
    {
        public OutfitParameter OutfitParameterWorld;
    }
}
