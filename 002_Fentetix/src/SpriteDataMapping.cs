/*
 * Maps names to sprites through per-type assets loaded from Resources. SpriteDataMapping<T> loads
 * its T asset on first use, builds IconDict from the serialized iconsList, and answers GetIcon
 * lookups by name or enum name. AbilityIcons, CityIcons and StatIcons differ only in
 * GetSpriteNames, which lists the names each expects: AbilityEnum names, shop names from
 * ShopConfigGameBalance, and CoffeeStat stats.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(menuName = "ScriptableObject/SpriteDataMappings/AbilityIcons", fileName = "AbilityIcons")]
public class AbilityIcons : SpriteDataMapping<AbilityIcons>
{
    protected override List<string> GetSpriteNames()
    {
        var retList = new List<string>();
        foreach (AbilityEnum tc in Enum.GetValues(typeof(AbilityEnum)))
        {
            retList.Add(tc.ToString());
        }

        return retList;
    }
}

[CreateAssetMenu(menuName = "ScriptableObject/SpriteDataMappings/CityIcons", fileName = "CityIcons")]
public class CityIcons : SpriteDataMapping<CityIcons>
{
    protected override List<string> GetSpriteNames()
    {
        var retList = new List<string>();
        foreach (ShopGameBalanceData sgbData in ShopConfigGameBalance.Instance.shopConfigData)
        {
            retList.Add(sgbData.name);
        }

        return retList;
    }
}

[Serializable]
public class SpriteMapping
{
    public string name;
    public Sprite sprite;
}

/// <summary>
/// The static instance is kept per closed generic type, so each subclass holds its own loaded
/// asset.
/// </summary>
public abstract class SpriteDataMapping<T> : ScriptableObject where T : ScriptableObject
{
    public Sprite MissingAssetIcon;
    [FolderPath]
    public string MainAssetFolderPath;
    public bool UseBackupFolderPath;
    [FolderPath]
    [ShowIf("UseBackupFolderPath", true)]
    public string BackupAssetFolderPath;
    [SerializeField]
    protected List<SpriteMapping> iconsList;
    /// <summary>
    /// Not serialized, so it exists only after OnInit runs on load.
    /// </summary>
    [NonSerialized]
    public Dictionary<string, Sprite> IconDict;
    protected const string DEFAULT_PATH = "ScriptableObject/SpriteDataMappings/";
    protected abstract List<string> GetSpriteNames();

    private static T s_instance;
    public static T Instance {
        get {
            if (null == s_instance) {
                // typeof(T) is converted using its full type name, so StatIcons is loaded from
                // ScriptableObject/SpriteDataMappings/StatIcons; the asset must sit under that
                // Resources path.
                var assetPath = DEFAULT_PATH + typeof(T);
                s_instance = Resources.Load<T>(assetPath);
                var spriteMapper = s_instance as SpriteDataMapping<T>;
                if (null != spriteMapper) {
                    spriteMapper.OnInit();
                } else {
                    // After a failed load s_instance stays null, so the next access tries again.
                    Debug.Log("Missing asset at path: " + assetPath);
                }
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Returns null when the asset is already loaded. Otherwise the instance is set only when the
    /// request completes, and reading Instance before then loads it synchronously.
    /// </summary>
    public static ResourceRequest LoadAsync() {
        if (null == s_instance) {
            var assetPath = DEFAULT_PATH + typeof(T);
            var req = Resources.LoadAsync(assetPath);
            req.completed += obj => {
                s_instance = req.asset as T;
                var spriteMapper = s_instance as SpriteDataMapping<T>;
                if (null != spriteMapper) {
                    spriteMapper.OnInit();
                }
            };
            return req;
        }
        return null;
    }

    /// <summary>
    /// Subclasses can override this to supply sprites for names missing from IconDict; the base
    /// version returns null.
    /// </summary>
    protected virtual Sprite BackupFetch(string iconName)
    {
        return null;
    }

    protected virtual void OnInit() {
        IconDict = new Dictionary<string, Sprite>();
        // A later entry with a repeated name overwrites the earlier one.
        for (var i = 0; i < iconsList.Count; ++i)
        {
            IconDict[iconsList[i].name] = iconsList[i].sprite;
        }
    }

    /// <summary>
    /// Uses the enum member's name as the key, matching AbilityIcons, which builds its names with
    /// ToString.
    /// </summary>
    public Sprite GetIcon(Enum e)
    {
        return GetIcon(e.ToString());
    }

    /// <summary>
    /// Unknown names fall back to BackupFetch (null by default). MissingAssetIcon is not used here.
    /// </summary>
    public Sprite GetIcon(string assetName)
    {
        if (IconDict.ContainsKey(assetName))
        {
            return IconDict[assetName];
        }
        return BackupFetch(assetName);
    }
}

[CreateAssetMenu(menuName = "ScriptableObject/SpriteDataMappings/StatIcons", fileName = "StatIcons")]
public class StatIcons : SpriteDataMapping<StatIcons>
{
    protected override List<string> GetSpriteNames()
    {
        var retList = new List<string>();
        foreach (var stat in CoffeeStat.ListStats())
        {
            retList.Add(stat.ToString());
        }
        return retList;
    }
}
