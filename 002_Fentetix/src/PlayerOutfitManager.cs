/*
 * Applies the employee outfit stored in the current shop's save data to player stats. On main
 * scene start, and whenever RefreshOutfitsForSource is called, equipped wearables become stat
 * modifiers at each item's level. A set bonus is added when every slot holds pieces of one set,
 * and the game screen, if present, is then refreshed. Equipping only writes the save data, so a
 * refresh must follow for stats to change.
 */
using System.Collections.Generic;
using Fentetix;

public static class PlayerOutfitManager
{
    //Subscribe to start event in order to do initial load
    public static void Init()
    {
        // Unsubscribing first keeps repeated Init calls from registering the handler twice.
        SceneController.OnMainSceneStart -= OnMainSceneLoadComplete;
        SceneController.OnMainSceneStart += OnMainSceneLoadComplete;
    }

    static void OnMainSceneLoadComplete()
    {
        RefreshOutfitsForSource(WearableSource.EmployeeOutfit);
    }

    //Main logic functions for equipment changes
    public static void EquipItemToEmployee(WearableData wData)
    {
        // Only wearables with a level above zero can be equipped, and otherwise the call does
        // nothing.
        if (WearableManager.GetWearableLevel(wData.name) > 0)
        {
            SaveData.CurrentShop.employeeOutfit.equippedWearables[wData.slot] = wData.name;
        }
    }

    public static void RefreshOutfitsForSource(WearableSource source)
    {
        // Stats are recomputed first, and the screen step is skipped when no GameScreen instance
        // exists.
        RefreshWearableStats(source);

        if(null != GameScreen.Instance)
        {
            GameScreen.Instance.RefreshOutfitsForSource(source);
        }
    }

    public static void RefreshWearableStats(WearableSource wSource)
    {
        if (wSource == WearableSource.EmployeeOutfit)
        {
            // All modifiers from this origin are removed before re-adding, so repeated refreshes
            // replace them rather than stack them. Any other source passed in does nothing here.
            StatController.RemoveAllStatModifiersForOrigin(wSource);         

            Dictionary<Slot, string> equip = SaveData.CurrentShop.employeeOutfit.equippedWearables;
            foreach (KeyValuePair<Slot, string> pair in equip)
            {
                if (!string.IsNullOrEmpty(pair.Value))
                {
                    WearableData data = WearableManager.GetWearableData(pair.Value);

					int level = WearableManager.GetWearableLevel(data.name);

                    foreach (CoffeeStatPair statPair in data.mods)
                    {
                        // Each modifier is scaled by the wearable's level through GetModiferValue.
                        StatController.UpdatePlayerStat(statPair.GetStat(), wSource, statPair.GetModiferValue(level));
                    }
                }
            }

            //Setup Set Bonus
            WearableSource setBonusSource = WearableSource.EmployeeSetBonus;
            // The set bonus uses its own origin, so it is cleared and reapplied separately from
            // item modifiers.
            StatController.RemoveAllStatModifiersForOrigin(setBonusSource);
            
            SetType wornSetType = GetWornSetType(setBonusSource);
            SetBonus bonus = ScriptableSingleton<WearableSetBonus>.Instance.GetSetBonus(wornSetType);
            if (null != bonus)
            {
                StatController.UpdatePlayerStat(bonus.boostStat, setBonusSource, bonus.boostAmount);
            }
           
        }
    }

    public static SetType GetWornSetType(WearableSource wSource)
    {
        // Returns none when any slot is empty or when two items belong to different sets, while
        // items without a set are skipped. Example: three pieces of one set plus one setless item
        // still yield that set.
        SetType setType = SetType.none;
        Dictionary<Slot, string> equip = null;
        // Only the set bonus source maps to the employee outfit, so any other source returns none.
        if(wSource == WearableSource.EmployeeSetBonus)
        {
            equip = SaveData.CurrentShop.employeeOutfit.equippedWearables;
        }

        if(null != equip)
        {
            foreach (KeyValuePair<Slot, string> pair in equip)
            {
                if (!string.IsNullOrEmpty(pair.Value))
                {
                    SetType compareType = WearableManager.GetWearableData(pair.Value).set;
                    if(setType != SetType.none && compareType != SetType.none && setType != compareType)
                    {
                        //crap, we have mixed types equipped, bail
                        return SetType.none;
                    }
                    else if (setType == SetType.none && compareType != SetType.none)
                    {
                        //Assign our type to the set and check the rest of the gear
                        setType = compareType;
                    }

                }
                else
                {
                    //One slot is empty, so definitely not set ready
                    return SetType.none;
                }
            }
        }

        //default to none
        return setType;
    }

    //Accessors
    public static string GetEquippedItemForEmployeeSlot(Slot s)
    {
        return SaveData.CurrentShop.employeeOutfit.equippedWearables[s];
    }

    public static Dictionary<Stat, float> GetEquippedStats()
    {
        // Sums each stat across all equipped items at their levels. The set bonus is not included.
        Dictionary<Stat, float> retVal = new Dictionary<Stat, float>();
        Dictionary<Slot, string> equip = SaveData.CurrentShop.employeeOutfit.equippedWearables;
        foreach (KeyValuePair<Slot, string> pair in equip)
        {
            if (!string.IsNullOrEmpty(pair.Value))
            {
                WearableData data = WearableManager.GetWearableData(pair.Value);
                int level = WearableManager.GetWearableLevel(data.name);
                foreach (CoffeeStatPair statPair in data.mods)
                {
                    Stat stat = statPair.GetStat();
                    if (retVal.ContainsKey(stat))
                    {
                        retVal[stat] += statPair.GetModiferValue(level);
                    }
                    else
                    {
                        retVal.Add(stat, statPair.GetModiferValue(level));
                    }
                }

            }
        }
        return retVal;
    }
}
