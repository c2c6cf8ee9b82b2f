/*
 * Central point for changing player resources held in SaveData. Earn and Spend route the four moon
 * currencies through private helpers that update the resource count and log an analytics event,
 * while every other resource type is changed directly through the SaveData indexer without
 * logging. A failed spend of moongems or golden tokens also sends the player toward the store.
 * FireMoneyChanged is a separate notifier for money changes, and the gem cost helpers turn a wait
 * time into an instant-unlock price.
 */
using System.Collections.Generic;

public static class CurrencyManager
{
    public static event System.Action OnMoneyChange;
    public static void FireMoneyChanged(double diff)
    {
        //fire event
        if (OnMoneyChange != null)
        {
            OnMoneyChange();
        }

        // Only gains are recorded as money earned, while zero and negative differences just fire
        // the event.
        if (diff > 0.0)
        {
            RecordsController.AddToRecord(CoffeeRecord.TotalMoneyEarned, diff);
        }
    }

    public static bool Earn(ResourceType rType, int earnings, string source)
    {
        switch (rType)
        {
            case ResourceType.moonbit:
            case ResourceType.moongem:
            case ResourceType.goldenmoontoken:
            case ResourceType.silvermoontoken:
                // Silver tokens are refused once the count is at or above the cap. Only the count
                // before adding is compared, so an earn that starts below the cap is added in
                // full.
                if ((rType == ResourceType.silvermoontoken) && (SaveData.Instance[ResourceType.silvermoontoken] >= GameBalance.Instance.max_silver_tokens))
                {
                    return false;
                }

                _earnWithLogs(rType, earnings, source);
                break;
                
            default:
                // Non-currency resources skip the cap, analytics and records.
                SaveData.Instance[rType] += earnings;
                break;
        }

        // True for every case that reaches here, including the non-currency default.
        return true;
    }

    public static bool Spend(ResourceType rType, int cost, string purchaseName, bool fromStore=false)
    {
        switch (rType)
        {
            case ResourceType.moonbit:
            case ResourceType.moongem:
            case ResourceType.goldenmoontoken:
            case ResourceType.silvermoontoken:
                bool spendSuccessful = _spendWithLogs(rType, cost, purchaseName);
        
                // A failed moongem or golden token spend opens an upsell. From the store it
                // scrolls the store screen to the gem area, and elsewhere it shows a popup whose
                // title, description and button terms are built from the resource name. Moonbit
                // and silver token failures just return false.
                if ((rType == ResourceType.moongem ||
                     rType == ResourceType.goldenmoontoken) && 
                     !spendSuccessful)
                {
                    if (fromStore)
                    {
                        UIScreenManager.Instance.Show<StoreScreen>().ScrollToRect(UIScreenManager.Instance.Show<StoreScreen>().moonGemArea);
                    }
                    else
                    {
                        UISimplePopup.Spawn(new UISimplePopup.SimplePopupOptions()
                        {
                            titleTerm = "POPUPS/" + rType + "_UPSELL_TITLE",
                            descTerm = "POPUPS/" + rType + "_UPSELL_DESC",
                            buttonOptions = new SimpleButtonOptions[]
                            {
                                new SimpleButtonOptions()
                                {
                                    localizeString = "POPUPS/" + rType + "_UPSELL_BTN",
                                    callback = () => UIScreenManager.Instance.Show("StoreScreen")
                                }
                            }
                        });
                    }
                }
                return spendSuccessful;

            default:
                // Other resources are taken only when the full cost is available, and otherwise
                // nothing changes.
                if (SaveData.Instance[rType] >= cost)
                {
                    SaveData.Instance[rType] -= cost;
                    return true;
                }
                return false;
                
        }
    }

    public static bool SpendBlueprints(WearableData wData, int cost)
    {
        // Blueprints are tracked per wearable in its level entry. A wearable with no entry, or
        // with too few blueprints, spends nothing and returns false.
        if (SaveData.Instance.wearableLevels.ContainsKey(wData.name))
        {
            int currentBlueprints = SaveData.Instance.wearableLevels[wData.name].blueprints;
            if (currentBlueprints >= cost)
            {
                SaveData.Instance.wearableLevels[wData.name].blueprints = currentBlueprints - cost; 
                return true;
            }
        }
        return false;
    }

    private static void _earnWithLogs(ResourceType rType, int earnings, string source)
    {
        // The count entry is created at zero first so the addition below has a key to update.
        if (!SaveData.Instance._resourceCount.ContainsKey(rType))
        {
            SaveData.Instance._resourceCount[rType] = 0;  
        }
        SaveData.Instance._resourceCount[rType] += earnings;
        
        //log purchase/earn
        Dictionary<string, object> analyticsDict = new Dictionary<string, object>()
            {
                {"content", source},
                {"type", rType.ToString()},
                {"value", earnings},
                {"total_currency", SaveData.Instance[rType]},
            };
        // Each currency type logs its own earn event and adds to its own lifetime total record.
        if (rType == ResourceType.moonbit)
        {
            Analytics.LogEvent (CoffeeAnalyticsEvent.Earn_Moonbits, analyticsDict);
            RecordsController.AddToRecord(CoffeeRecord.TotalMoonbitsEarned, earnings);
        }
        else if (rType == ResourceType.moongem)
        {
            Analytics.LogEvent (CoffeeAnalyticsEvent.Earn_Moongems, analyticsDict);
            RecordsController.AddToRecord(CoffeeRecord.TotalMoongemsEarned, earnings);
        }
        else if(rType == ResourceType.goldenmoontoken)
        {
            Analytics.LogEvent (CoffeeAnalyticsEvent.Earn_Goldtokens, analyticsDict);
            RecordsController.AddToRecord(CoffeeRecord.TotalGoldtokensEarned, earnings);
        }
        else if(rType == ResourceType.silvermoontoken)
        {
            Analytics.LogEvent (CoffeeAnalyticsEvent.Earn_Silvertokens, analyticsDict);
            RecordsController.AddToRecord(CoffeeRecord.TotalSilvertokensEarned, earnings);
        }
    }

    private static bool _spendWithLogs(ResourceType rType, int cost, string purchaseName)
    {
        // The spend fails without changes when the balance is below the cost or the type has no
        // count entry. Unlike earns, spends are not added to any record.
        if (SaveData.Instance[rType] < cost || !SaveData.Instance._resourceCount.ContainsKey(rType))
        {
            return false;
        }

        SaveData.Instance._resourceCount[rType] -= cost;
        
        //log purchase/earn
        Dictionary<string, object> analyticsDict = new Dictionary<string, object>()
        {
            {"content", purchaseName},
            {"type", rType.ToString()},
            {"value", cost},
            {"total_currency", SaveData.Instance[rType]},
        };
        if (rType == ResourceType.moonbit)
        {
            Analytics.LogEvent (CoffeeAnalyticsEvent.Spend_Moonbits, analyticsDict);
        }
        else if (rType == ResourceType.moongem)
        {
            Analytics.LogEvent (CoffeeAnalyticsEvent.Spend_Moongems, analyticsDict);
        }
        else if(rType == ResourceType.goldenmoontoken)
        {
            Analytics.LogEvent (CoffeeAnalyticsEvent.Spend_Goldtokens, analyticsDict);
        }
        else if(rType == ResourceType.silvermoontoken)
        {
            Analytics.LogEvent (CoffeeAnalyticsEvent.Spend_Silvertokens, analyticsDict);
        }

        return true;
    }
    public static int GetInstantUnlockGemCost(int unlockSeconds)
    {
        // Uses the balance's default depth index when no station depth is given.
        return GetInstantUnlockGemCost(unlockSeconds, GameBalance.Instance.gem_time_cost_index);
    }
    public static int GetInstantUnlockGemCost(int unlockSeconds, int stationDepth)
    {
        // Rounds seconds up to whole minutes, then multiplies by 60 again, so the value is in
        // seconds. Example: 61 seconds gives 120.
        float roundedUnlockSeconds = UnityEngine.Mathf.Ceil((float)unlockSeconds / 60) * 60;
        // The divisor grows linearly with station depth, and the result is floored and never
        // negative. Example: if depth times scalar plus offset comes to 30, then 61 seconds rounds
        // to 120 and costs 4 gems.
        float minutesPerGem = stationDepth * GameBalance.Instance.gem_time_cost_scalar + GameBalance.Instance.gem_time_cost_offset;
        return System.Math.Max(0, UnityEngine.Mathf.FloorToInt(roundedUnlockSeconds / minutesPerGem));
    }
}
