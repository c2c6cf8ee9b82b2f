using System;
using System.Collections;
using System.Collections.Generic;
using EnhancedUI;
using UnityEngine;

/// <summary>
/// All wearables from WearableGameBalance, the player's levels and blueprints for them from
/// SaveData.wearableLevels, the lists the collection and dresser screens show, and the loading of
/// each wearable's WearableResource from Resources.
/// </summary>
public class WearableManager : SingletonBehaviour<WearableManager>
{
    /// <summary>
    /// Resources folder of each slot's WearableResource assets, named after the wearable.
    /// </summary>
    public static Dictionary<Slot, string> wearableResourcePaths = new Dictionary<Slot, string>()
    {
        { Slot.head, "Wearables/head/" },
        { Slot.torso, "Wearables/torso/" },
        { Slot.leg, "Wearables/leg/" },
        { Slot.foot, "Wearables/foot/" },
        { Slot.hair, "Wearables/hair/" },
    };

    static Dictionary<string, WearableData> s_allWearableData = new Dictionary<string, WearableData>();
    static List<WearableData> s_sourceList;
    static Dictionary<string, WearableResource> s_loadedResources = new Dictionary<string, WearableResource>();

    public SmallList<WearableData> allData = new SmallList<WearableData>();
    public SmallList<WearableData> headData = new SmallList<WearableData>();
    public SmallList<WearableData> torsoData = new SmallList<WearableData>();
    public SmallList<WearableData> legData = new SmallList<WearableData>();
    public SmallList<WearableData> footData = new SmallList<WearableData>();

    public SmallList<WearableData> allDataCheckVisible = new SmallList<WearableData>();
    public SmallList<WearableData> headDataCheckVisible = new SmallList<WearableData>();
    public SmallList<WearableData> torsoDataCheckVisible = new SmallList<WearableData>();
    public SmallList<WearableData> legDataCheckVisible = new SmallList<WearableData>();
    public SmallList<WearableData> footDataCheckVisible = new SmallList<WearableData>();

    public SmallList<WearableData> headDataOwned = new SmallList<WearableData>();
    public SmallList<WearableData> torsoDataOwned = new SmallList<WearableData>();
    public SmallList<WearableData> legDataOwned = new SmallList<WearableData>();
    public SmallList<WearableData> footDataOwned = new SmallList<WearableData>();

    public Dictionary<Slot, SmallList<WearableData>> ownedSlotDataLists = new Dictionary<Slot, SmallList<WearableData>>();

    List<WearableData> m_listsSource;

    public Dictionary<string, WearableData> AllWearableData
    {
        get { return GetAllData(); }
    }

    protected override void Awake()
    {
        DontDestroyOnLoad(gameObject);
        base.Awake();

        ownedSlotDataLists[Slot.head] = headDataOwned;
        ownedSlotDataLists[Slot.torso] = torsoDataOwned;
        ownedSlotDataLists[Slot.leg] = legDataOwned;
        ownedSlotDataLists[Slot.foot] = footDataOwned;

        BuildDataLists();
    }

    /// <summary>
    /// Rebuilt whenever WearableGameBalance holds a different list (for example after a remote
    /// balance update).
    /// </summary>
    static Dictionary<string, WearableData> GetAllData()
    {
        List<WearableData> source = WearableGameBalance.Instance.wearableData;
        if (source != s_sourceList)
        {
            s_sourceList = source;
            s_allWearableData.Clear();
            if (source != null)
            {
                for (int i = 0; i < source.Count; i++)
                {
                    s_allWearableData[source[i].name] = source[i];
                }
            }
        }
        return s_allWearableData;
    }

    /// <summary>
    /// The full lists keep the order SortData gave them until the balance list itself changes.
    /// </summary>
    void BuildDataLists()
    {
        Dictionary<string, WearableData> all = GetAllData();
        if (m_listsSource == s_sourceList)
        {
            return;
        }
        m_listsSource = s_sourceList;

        allData.Clear();
        headData.Clear();
        torsoData.Clear();
        legData.Clear();
        footData.Clear();

        foreach (WearableData data in all.Values)
        {
            allData.Add(data);
            SmallList<WearableData> slotList = GetSlotList(data.slot, headData, torsoData, legData, footData);
            if (slotList != null)
            {
                slotList.Add(data);
            }
        }
    }

    static SmallList<WearableData> GetSlotList(Slot slot, SmallList<WearableData> head, SmallList<WearableData> torso, SmallList<WearableData> leg, SmallList<WearableData> foot)
    {
        switch (slot)
        {
            case Slot.head:
                return head;
            case Slot.torso:
                return torso;
            case Slot.leg:
                return leg;
            case Slot.foot:
                return foot;
        }
        return null;
    }

    /// <summary>
    /// Owned means crafted at least once (level 1 or more); only owned items can be equipped.
    /// </summary>
    public void UpdateALLWearableOwnedLists()
    {
        BuildDataLists();
        headDataOwned.Clear();
        torsoDataOwned.Clear();
        legDataOwned.Clear();
        footDataOwned.Clear();

        for (int i = 0; i < allData.Count; i++)
        {
            WearableData data = allData[i];
            if (GetWearableLevel(data.name) > 0)
            {
                SmallList<WearableData> slotList = GetSlotList(data.slot, headDataOwned, torsoDataOwned, legDataOwned, footDataOwned);
                if (slotList != null)
                {
                    slotList.Add(data);
                }
            }
        }

        foreach (SmallList<WearableData> list in ownedSlotDataLists.Values)
        {
            SortData(list);
        }
    }

    /// <summary>
    /// The collection's "only checked" filter: items that are owned, have a blueprint, or are on
    /// their way in a delivery.
    /// </summary>
    public void UpdateALLWearableCheckVisibleLists()
    {
        BuildDataLists();
        allDataCheckVisible.Clear();
        headDataCheckVisible.Clear();
        torsoDataCheckVisible.Clear();
        legDataCheckVisible.Clear();
        footDataCheckVisible.Clear();

        for (int i = 0; i < allData.Count; i++)
        {
            WearableData data = allData[i];
            if (GetWearableLevel(data.name) > 0 || GetWearableBlueprintCount(data.name) > 0 || DeliveryController.IsPendingDelivery(data.name))
            {
                allDataCheckVisible.Add(data);
                SmallList<WearableData> slotList = GetSlotList(data.slot, headDataCheckVisible, torsoDataCheckVisible, legDataCheckVisible, footDataCheckVisible);
                if (slotList != null)
                {
                    slotList.Add(data);
                }
            }
        }
    }

    /// <summary>
    /// Null for an unknown name.
    /// </summary>
    public static WearableData GetWearableData(string wearableName)
    {
        WearableData data = null;
        if (!string.IsNullOrEmpty(wearableName))
        {
            GetAllData().TryGetValue(wearableName, out data);
        }
        return data;
    }

    /// <summary>
    /// 0 until the item is first crafted.
    /// </summary>
    public static int GetWearableLevel(string wearableName)
    {
        WearableSaveData save = GetSaveData(wearableName);
        return save == null ? 0 : (int)save.level;
    }

    /// <summary>
    /// The level the next craft or upgrade produces; the first craft gives level 1.
    /// </summary>
    public static int GetWearableNextLevel(string wearableName)
    {
        return GetWearableLevel(wearableName) + 1;
    }

    public static int GetWearableBlueprintCount(string wearableName)
    {
        WearableSaveData save = GetSaveData(wearableName);
        return save == null ? 0 : (int)save.blueprints;
    }

    static WearableSaveData GetSaveData(string wearableName)
    {
        WearableSaveData save = null;
        if (!string.IsNullOrEmpty(wearableName) && SaveData.Instance.wearableLevels != null)
        {
            SaveData.Instance.wearableLevels.TryGetValue(wearableName, out save);
        }
        return save;
    }

    /// <summary>
    /// Sorts in place: owned items first, then items with blueprints, then the rest; within each
    /// group by rarity (highest first), then level (highest first), then name.
    /// </summary>
    public static void SortData(SmallList<WearableData> data)
    {
        if (data == null)
        {
            return;
        }

        List<WearableData> sorted = new List<WearableData>(data.Count);
        for (int i = 0; i < data.Count; i++)
        {
            sorted.Add(data[i]);
        }

        sorted.Sort((x, y) =>
        {
            int compareResult = GetOwnershipRank(y).CompareTo(GetOwnershipRank(x));
            if (compareResult == 0) compareResult = y.rarity.CompareTo(x.rarity);
            if (compareResult == 0) compareResult = GetWearableLevel(y.name).CompareTo(GetWearableLevel(x.name));
            if (compareResult == 0) compareResult = string.CompareOrdinal(x.name, y.name);
            return compareResult;
        });

        data.Clear();
        for (int i = 0; i < sorted.Count; i++)
        {
            data.Add(sorted[i]);
        }
    }

    static int GetOwnershipRank(WearableData data)
    {
        if (GetWearableLevel(data.name) > 0)
        {
            return 2;
        }
        return GetWearableBlueprintCount(data.name) > 0 ? 1 : 0;
    }

    /// <summary>
    /// Finds the WearableResource named id: first among those already loaded and the default hair,
    /// then in Resources under the slot folder of its wearable data (every slot folder for hair and
    /// other names without data). With loadImmediately the callback runs before this returns;
    /// otherwise a Resources load runs asynchronously. The callback gets null when nothing is found.
    /// </summary>
    public static void GetWearableResourceAsync(string id, Action<WearableResource> onLoaded, bool loadImmediately)
    {
        if (string.IsNullOrEmpty(id))
        {
            if (onLoaded != null) onLoaded(null);
            return;
        }

        WearableResource resource = FindLoadedResource(id);
        if (resource != null)
        {
            if (onLoaded != null) onLoaded(resource);
            return;
        }

        List<string> paths = GetResourcePaths(id);
        if (loadImmediately)
        {
            for (int i = 0; i < paths.Count && resource == null; i++)
            {
                resource = Resources.Load<WearableResource>(paths[i]);
            }
            OnResourceFound(id, resource, onLoaded);
        }
        else
        {
            CoroutineUtil.StartCoroutineOnly(LoadResourceRoutine(id, paths, onLoaded));
        }
    }

    static IEnumerator LoadResourceRoutine(string id, List<string> paths, Action<WearableResource> onLoaded)
    {
        WearableResource resource = null;
        for (int i = 0; i < paths.Count && resource == null; i++)
        {
            ResourceRequest request = Resources.LoadAsync<WearableResource>(paths[i]);
            while (!request.isDone)
            {
                yield return null;
            }
            resource = request.asset as WearableResource;
        }
        OnResourceFound(id, resource, onLoaded);
    }

    static void OnResourceFound(string id, WearableResource resource, Action<WearableResource> onLoaded)
    {
        if (resource != null)
        {
            s_loadedResources[id] = resource;
        }
        else
        {
            Debug.Log("Missing wearable resource: " + id);
        }

        if (onLoaded != null)
        {
            onLoaded(resource);
        }
    }

    static WearableResource FindLoadedResource(string id)
    {
        WearableResource resource = null;
        if (s_loadedResources.TryGetValue(id, out resource) && resource != null)
        {
            return resource;
        }

        List<WearableResource> hair = Fentetix.ScriptableSingleton<WearableDefaultsScriptableObject>.Instance.DefaultHairResources;
        if (hair != null)
        {
            for (int i = 0; i < hair.Count; i++)
            {
                if (hair[i] != null && hair[i].name == id)
                {
                    return hair[i];
                }
            }
        }
        return null;
    }

    static List<string> GetResourcePaths(string id)
    {
        List<string> paths = new List<string>();
        WearableData data = GetWearableData(id);
        if (data != null && wearableResourcePaths.ContainsKey(data.slot))
        {
            paths.Add(wearableResourcePaths[data.slot] + id);
        }
        else
        {
            foreach (string folder in wearableResourcePaths.Values)
            {
                paths.Add(folder + id);
            }
        }
        return paths;
    }
}
