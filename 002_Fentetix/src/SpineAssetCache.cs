/*
 * Keeps one store of prebuilt Spine skins, textures and materials that lasts across scene loads,
 * so characters can be dressed without building outfits each time. Awake builds a bare Skeleton
 * from the shared data asset, and SpineHelper's static NoCharacter methods use it as the slot
 * layout for skins built without a character. GenerateSpineCache fills a named list with up to
 * five packages. ResetState destroys one list's assets, and ResetAllCache does this for every list
 * and then clears the AtlasUtilities cache. Captain skins live in a second dictionary keyed by
 * skin name, which SpineHelper.SetSkin fills.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Spine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using Fentetix;

public class SpineAssetCache : SingletonBehaviour<SpineAssetCache>
{
    public Skeleton SkeletonInstance;

    /// <summary>
    /// Lists are appended to and never replaced, so generating twice for one name gives up to ten
    /// packages until ResetState empties the list.
    /// </summary>
    public Dictionary<string, List<SpinePackage>> SpineCacheDictionary = new Dictionary<string, List<SpinePackage>>();
    /// <summary>
    /// Neither ResetState nor ResetAllCache touches the entries in this dictionary.
    /// </summary>
    public Dictionary<string, SpinePackage> CaptainSpineCacheDictionary = new Dictionary<string, SpinePackage>();

    protected override void Awake()
    {
        base.Awake();
        // The object is kept across scene loads so the cached packages outlive the scene that
        // built them.
        DontDestroyOnLoad(this.gameObject);

        SkeletonData skeletonData = ScriptableSingleton<SpineAssetCacheData>.Instance.skeletonDataAsset.GetSkeletonData(false);
        SkeletonInstance = new Skeleton(skeletonData) {flipX = false, flipY = false};
    }

    public void GenerateSpineCache(string nameSpace, CharacterType characterType)
    {
        Texture2D texture2d = null;
        Material materialToUse = null;
        SpinePackage spinePackage = null;

        if (characterType == CharacterType.Employee)
        {
            for (int i = 0; i < 5; i++)
            {
                spinePackage = CharacterView.SetupOutfitNoCharacter(SaveData.CurrentShop.employeeOutfit,
                                                                    characterType,
                                                                    ScriptableSingleton<SpineAssetCacheData>.Instance.SpineCharacterMaterial,
                                                                    out texture2d,
                                                                    out materialToUse,
                                                                    true,
                                                                    true);

                // A null package is skipped, so a list can hold fewer than five entries.
                if (spinePackage != null)
                {
                    if (!SpineCacheDictionary.ContainsKey(nameSpace))
                        SpineCacheDictionary[nameSpace] = new List<SpinePackage>();

                    SpineCacheDictionary[nameSpace].Add(spinePackage);
                }
            }
        }
        else if(characterType == CharacterType.Customer)
        {
            // The loop works on a copy, so removing picked outfits leaves the skin's own list
            // intact. An empty outfit list makes the first index lookup fail.
            List<OutfitParameter> availableOutfits = new List<OutfitParameter>(ShopSkinManager.currSkin.ShopOutfits);

            for (int i = 0; i < 5; i++)
            {
                OutfitParameter selectedParameter = availableOutfits[UnityEngine.Random.Range(0, availableOutfits.Count)];
                spinePackage = CharacterView.SetRandomOutfitNoCharacter(selectedParameter,
                                                                        ScriptableSingleton<SpineAssetCacheData>.Instance.SpineCharacterMaterial,
                                                                        out texture2d,
                                                                        out materialToUse,
                                                                        true,
                                                                        true);

                if (spinePackage != null)
                {
                    if (!SpineCacheDictionary.ContainsKey(nameSpace))
                        SpineCacheDictionary[nameSpace] = new List<SpinePackage>();

                    SpineCacheDictionary[nameSpace].Add(spinePackage);
                }

                // Outfits are drawn without repeats until one remains, and that last one is then
                // reused. With three outfits, the five draws give three distinct outfits and then
                // the third one twice more.
                if (availableOutfits.Count > 1)
                    availableOutfits.Remove(selectedParameter);
            }
        }
    }

    public void ResetAllCache()
    {
        List<string> keysToRemove = new List<string>(SpineCacheDictionary.Keys);

        foreach (string key in keysToRemove)
            ResetState(key);

        // This runs after every list has been emptied and clears the cache kept by AtlasUtilities.
        AtlasUtilities.ClearCache();
    }

    public void ResetState(string nameSpace)
    {
        if (SpineCacheDictionary.ContainsKey(nameSpace))
        {
            for (int i = 0; i < SpineCacheDictionary[nameSpace].Count; i++)
                SpineCacheDictionary[nameSpace][i].DestroyComponents();

            SpineCacheDictionary[nameSpace].Clear();
        }
    }

    public class SpinePackage
    {
        public Material packedMaterial;
        public Texture2D packedTexture;
        public Spine.Skin packedSkin;

        /// <summary>
        /// Destroys the Unity material and texture the package holds; the skin only loses its
        /// reference.
        /// </summary>
        public void DestroyComponents()
        {
            Destroy(packedMaterial);
            Destroy(packedTexture);
            packedSkin = null;
        }
    }
}
