using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// A pooled character (customer, employee, captain or zombie). Its look goes through SpineHelper:
/// outfits from the player's outfit data, random outfits, or skins shared through SpineAssetCache.
/// It also plays the work animations, walks, and sets its layer and shadow.
/// </summary>
public class CharacterView : MonoBehaviour
{
    /// <summary>
    /// Skins kept per character type in SpineAssetCache; CharacterManager reuses them once full.
    /// </summary>
    const int CACHED_SKINS_PER_TYPE = 5;

    [SerializeField]
    SpineHelper spineHelper;
    public SpineFillHelper FillShine;
    /// <summary>
    /// Active only while this character works as a counter's barista manager.
    /// </summary>
    public GameObject BaristaManagerAnimationEvents;
    public GameObject shadow;
    public GameObject chargeUpEffect;

    public string idleAnimation = "ani_idle";
    public string walkAnimation = "ani_walk";
    public string takeOrderAnimation = "ani_takeorder";
    public string makeCoffeeAnimation = "ani_makecoffee";
    public string orderCoffeeAnimation = "ani_ordercoffee";
    public string getCoffeeAnimation = "ani_getcoffee";
    public string managerAnimation = "ani_manager";
    public string setBonusAnimation = "approvalNod";
    public string[] captainAnimations = { "ani_captain" };

    /// <summary>
    /// Name of the OutfitParameter last picked by CharacterManager.GetRandomOutfit.
    /// </summary>
    [NonSerialized]
    public string lastEquippedOutfit;

    int m_outfitRequest;

    public CharacterType CharacterType { get; set; }

    public SpineHelper SpineHelperInstance
    {
        get
        {
            if (spineHelper == null)
            {
                spineHelper = GetComponentInChildren<SpineHelper>(true);
            }
            return spineHelper;
        }
    }

    /// <summary>
    /// A pooled character comes back without its manager role, charge effect or running move.
    /// </summary>
    void OnDisable()
    {
        transform.DOKill();
        if (null != BaristaManagerAnimationEvents)
        {
            BaristaManagerAnimationEvents.SetActive(false);
        }
        if (null != chargeUpEffect)
        {
            chargeUpEffect.SetActive(false);
        }
    }

    #region placement
    public void AttachToTransform(Transform parent)
    {
        transform.SetParent(parent, false);
        transform.localPosition = Vector3.zero;
        RectTransform rt = transform as RectTransform;
        if (rt != null)
        {
            rt.anchoredPosition = Vector2.zero;
        }
    }

    public void SetLayer(int layer)
    {
        SetLayerRecursive(transform, layer);
    }

    static void SetLayerRecursive(Transform target, int layer)
    {
        target.gameObject.layer = layer;
        for (int i = 0; i < target.childCount; i++)
        {
            SetLayerRecursive(target.GetChild(i), layer);
        }
    }

    public void SetShadow(bool enabled)
    {
        if (null != shadow)
        {
            shadow.SetActive(enabled);
        }
    }

    /// <summary>
    /// Walks to a world position; speed is units per second when isSpeedBased, else the duration.
    /// The character idles on arrival, then onComplete runs.
    /// </summary>
    public Tweener MoveToPosition(Vector3 position, float speed, bool isSpeedBased, Action onComplete = null)
    {
        transform.DOKill();
        StartWalk(position.x - transform.position.x);
        return transform.DOMove(position, speed)
            .SetSpeedBased(isSpeedBased)
            .SetEase(Ease.Linear)
            .OnComplete(() => OnMoveComplete(onComplete));
    }

    /// <summary>
    /// Same as MoveToPosition, in the parent's anchored (UI) coordinates.
    /// </summary>
    public Tweener MoveToAnchoredPosition(Vector2 position, float speed, bool isSpeedBased, Action onComplete = null)
    {
        transform.DOKill();
        RectTransform rt = transform as RectTransform;
        Tweener tween;
        if (rt != null)
        {
            StartWalk(position.x - rt.anchoredPosition.x);
            tween = rt.DOAnchorPos(position, speed);
        }
        else
        {
            StartWalk(position.x - transform.localPosition.x);
            tween = transform.DOLocalMove(position, speed);
        }
        return tween
            .SetSpeedBased(isSpeedBased)
            .SetEase(Ease.Linear)
            .OnComplete(() => OnMoveComplete(onComplete));
    }

    void StartWalk(float deltaX)
    {
        // The art faces left, so moving right needs the flip.
        if (Mathf.Abs(deltaX) > 0.01f)
        {
            SpineHelperInstance.FaceDirection(deltaX > 0f);
        }
        SpineHelperInstance.PlayAnimationString(walkAnimation, true);
    }

    void OnMoveComplete(Action onComplete)
    {
        DoIdle();
        if (onComplete != null)
        {
            onComplete();
        }
    }
    #endregion

    #region animations
    public void DoIdle()
    {
        bool isManager = null != BaristaManagerAnimationEvents && BaristaManagerAnimationEvents.activeSelf;
        SpineHelperInstance.PlayAnimationString(isManager ? managerAnimation : idleAnimation, true);
    }

    public void TakeOrder()
    {
        SpineHelperInstance.PlayAnimationString(takeOrderAnimation, true);
    }

    public void MakeCoffee()
    {
        SpineHelperInstance.PlayAnimationString(makeCoffeeAnimation, true);
    }

    public void DoOrderCoffee(Action onComplete)
    {
        SpineHelperInstance.PlayAnimationString(orderCoffeeAnimation, false, true, 0, onComplete);
    }

    public void DoGetCoffee(Action onComplete)
    {
        SpineHelperInstance.PlayAnimationString(getCoffeeAnimation, false, true, 0, onComplete);
    }

    /// <summary>
    /// Plays one of the captain's animations, picked at random.
    /// </summary>
    public void DoRandomCaptain(Action onComplete)
    {
        if (captainAnimations == null || captainAnimations.Length == 0)
        {
            if (onComplete != null) onComplete();
            return;
        }
        SpineHelperInstance.PlayAnimationString(captainAnimations[Random.Range(0, captainAnimations.Length)], false, true, 0, onComplete);
    }

    /// <summary>
    /// Shows the charged look while a captain ability is active.
    /// </summary>
    public void ChargeUp(bool charged)
    {
        if (null != chargeUpEffect)
        {
            chargeUpEffect.SetActive(charged);
        }
    }

    public void SetBaristaManagerAnimation()
    {
        if (null != BaristaManagerAnimationEvents)
        {
            BaristaManagerAnimationEvents.SetActive(true);
        }
        SpineHelperInstance.PlayAnimationString(managerAnimation, true, true);
    }
    #endregion

    #region outfits
    /// <summary>
    /// Dresses the character in the outfit's wearables over the given body (gender, skin tone,
    /// hair), or over its current body when details is null. The wearables load first, so the look
    /// changes when the last one arrives; a newer call replaces an unfinished one. buffCheck plays
    /// the set-bonus animation when the outfit is a full set; refreshScore applies the saved
    /// employee outfit's stats again.
    /// </summary>
    public void SetupOutfit(PlayerOutfitData outfit, CharacterDetails details = null, bool buffCheck = false, bool refreshScore = false)
    {
        BuildOutfit(outfit, details, buffCheck, refreshScore, false);
    }

    /// <summary>
    /// Like SetupOutfit, but shares skins through SpineAssetCache: while the cache of this
    /// character type has room the built skin is added to it; once it is full a cached skin is
    /// worn instead, unless keepDetails asks for this character's own body.
    /// </summary>
    public void SetupOutfitWithCache(PlayerOutfitData outfit, CharacterDetails details, bool buffCheck, bool refreshScore, bool keepDetails = false)
    {
        List<SpineAssetCache.SpinePackage> cache = GetCacheList();
        if (!keepDetails && cache.Count >= CACHED_SKINS_PER_TYPE)
        {
            SpineHelperInstance.SetSkin(cache[Random.Range(0, cache.Count)].packedSkin);
            AfterOutfit(outfit, buffCheck, refreshScore);
            return;
        }

        BuildOutfit(outfit, details, buffCheck, refreshScore, cache.Count < CACHED_SKINS_PER_TYPE);
    }

    public void SetupOutfitFromCharacterDetails(CharacterDetails details)
    {
        SpineHelperInstance.SetupFromCharacterDetails(details);
    }

    /// <summary>
    /// Puts one more wearable on top of the current look, once it has loaded.
    /// </summary>
    public void SetupSingleWearable(string wearableName)
    {
        WearableManager.GetWearableResourceAsync(wearableName, (WearableResource resource) =>
        {
            if (this != null && resource != null)
            {
                SpineHelperInstance.SetOutfitSingle(resource, true);
            }
        }, false);
    }

    /// <summary>
    /// One random wearable from each collection of the outfit parameter.
    /// </summary>
    public SpineAssetCache.SpinePackage SetRandomOutfit(OutfitParameter outfitParameter, bool freshEquip = false, bool repackTextures = false)
    {
        if (outfitParameter == null)
        {
            return null;
        }

        List<WearableResource> wearables = CharacterManager.GetRandomOutfit(new List<OutfitParameter>() { outfitParameter }, this);
        return SpineHelperInstance.SetOutfitMulti(wearables, freshEquip, repackTextures);
    }

    /// <summary>
    /// Builds an outfit skin on SpineAssetCache's shared skeleton, for a random body, without a
    /// character in the scene. The wearables load at once.
    /// </summary>
    public static SpineAssetCache.SpinePackage SetupOutfitNoCharacter(PlayerOutfitData outfit, CharacterType characterType, Material materialToUse, out Texture2D packedTexture, out Material packedMaterial, bool freshEquip, bool repackTextures)
    {
        List<WearableResource> wearables = new List<WearableResource>();
        List<string> names = GetEquippedNames(outfit);
        for (int i = 0; i < names.Count; i++)
        {
            WearableManager.GetWearableResourceAsync(names[i], (WearableResource resource) =>
            {
                if (resource != null)
                {
                    wearables.Add(resource);
                }
            }, true);
        }

        SkinToneController.CharacterSkin skinTone = characterType == CharacterType.Zombie
            ? SkinToneController.instance.GetRandomZombieSkinTone()
            : SkinToneController.instance.GetRandomSkinTone();
        return SpineHelper.SetOutfitMultiNoCharacter(wearables, SkinToneController.instance.GetRandomGender(), skinTone, materialToUse, out packedTexture, out packedMaterial, freshEquip, repackTextures);
    }

    public static SpineAssetCache.SpinePackage SetRandomOutfitNoCharacter(OutfitParameter outfitParameter, Material materialToUse, out Texture2D packedTexture, out Material packedMaterial, bool freshEquip, bool repackTextures)
    {
        packedTexture = null;
        packedMaterial = null;
        if (outfitParameter == null)
        {
            return null;
        }

        List<WearableResource> wearables = CharacterManager.GetRandomOutfit(new List<OutfitParameter>() { outfitParameter });
        return SpineHelper.SetOutfitMultiNoCharacter(wearables,
                                                     SkinToneController.instance.GetRandomGender(),
                                                     SkinToneController.instance.GetRandomSkinTone(),
                                                     materialToUse,
                                                     out packedTexture,
                                                     out packedMaterial,
                                                     freshEquip,
                                                     repackTextures);
    }

    void BuildOutfit(PlayerOutfitData outfit, CharacterDetails details, bool buffCheck, bool refreshScore, bool addToCache)
    {
        CharacterDetails body = details ?? SpineHelperInstance.GetCharacterDetails();
        int request = ++m_outfitRequest;

        List<string> names = GetEquippedNames(outfit);
        WearableResource[] loaded = new WearableResource[names.Count];
        int remaining = names.Count;
        if (remaining == 0)
        {
            ApplyOutfit(outfit, body, loaded, buffCheck, refreshScore, addToCache);
            return;
        }

        for (int i = 0; i < names.Count; i++)
        {
            int index = i;
            WearableManager.GetWearableResourceAsync(names[i], (WearableResource resource) =>
            {
                loaded[index] = resource;
                remaining--;
                if (remaining == 0 && request == m_outfitRequest && this != null)
                {
                    ApplyOutfit(outfit, body, loaded, buffCheck, refreshScore, addToCache);
                }
            }, false);
        }
    }

    void ApplyOutfit(PlayerOutfitData outfit, CharacterDetails body, WearableResource[] loaded, bool buffCheck, bool refreshScore, bool addToCache)
    {
        List<WearableResource> wearables = new List<WearableResource>();
        for (int i = 0; i < loaded.Length; i++)
        {
            if (loaded[i] != null)
            {
                wearables.Add(loaded[i]);
            }
        }

        CharacterDetails dressed = new CharacterDetails()
        {
            Gender = body.Gender,
            SkinTone = body.SkinTone,
            HairEquipped = body.HairEquipped,
            WearablesEquipped = wearables
        };
        SpineAssetCache.SpinePackage package = SpineHelperInstance.SetupFromCharacterDetails(dressed, addToCache);

        if (addToCache)
        {
            // An empty outfit gives no package, so the bare skin is cached instead.
            if (package == null)
            {
                package = SpineHelperInstance.ApplySkin(true);
            }
            List<SpineAssetCache.SpinePackage> cache = GetCacheList();
            if (package != null && cache.Count < CACHED_SKINS_PER_TYPE)
            {
                cache.Add(package);
            }
        }

        AfterOutfit(outfit, buffCheck, refreshScore);
    }

    void AfterOutfit(PlayerOutfitData outfit, bool buffCheck, bool refreshScore)
    {
        if (refreshScore)
        {
            PlayerOutfitManager.RefreshWearableStats(WearableSource.EmployeeOutfit);
        }

        if (buffCheck && GetSetType(outfit) != SetType.none)
        {
            SpineHelperInstance.PlayAnimationString(setBonusAnimation, false, true, 0, () =>
            {
                if (this != null)
                {
                    DoIdle();
                }
            });
        }
    }

    /// <summary>
    /// The set every equipped item belongs to, or none when a slot is empty or sets are mixed.
    /// </summary>
    static SetType GetSetType(PlayerOutfitData outfit)
    {
        SetType setType = SetType.none;
        if (outfit == null || outfit.equippedWearables == null)
        {
            return setType;
        }

        foreach (KeyValuePair<Slot, string> pair in outfit.equippedWearables)
        {
            WearableData data = WearableManager.GetWearableData(pair.Value);
            if (data == null)
            {
                return SetType.none;
            }
            if (setType != SetType.none && data.set != SetType.none && data.set != setType)
            {
                return SetType.none;
            }
            if (data.set != SetType.none)
            {
                setType = data.set;
            }
        }
        return setType;
    }

    static List<string> GetEquippedNames(PlayerOutfitData outfit)
    {
        List<string> names = new List<string>();
        if (outfit != null && outfit.equippedWearables != null)
        {
            foreach (string name in outfit.equippedWearables.Values)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    names.Add(name);
                }
            }
        }
        return names;
    }

    List<SpineAssetCache.SpinePackage> GetCacheList()
    {
        Dictionary<string, List<SpineAssetCache.SpinePackage>> spineCache = SpineAssetCache.Instance.SpineCacheDictionary;
        string cacheKey = CharacterType.ToString();
        List<SpineAssetCache.SpinePackage> list = null;
        if (!spineCache.TryGetValue(cacheKey, out list))
        {
            list = new List<SpineAssetCache.SpinePackage>();
            spineCache[cacheKey] = list;
        }
        return list;
    }
    #endregion
}
