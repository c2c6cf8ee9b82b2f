/*
 * Checks and pays crafting costs for a wearable. Material and blueprint counts are read from
 * SaveData and compared with the wearable's current costs. After that check passes, DoCraft spends
 * each material and then the blueprints through CurrencyManager.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;
using Fentetix;

public static class CraftingController
{

    #region General
    public static int GetMaterialCount(ResourceType mat) 
    {
        // The SaveData value is truncated to an int.
        return (int) SaveData.Instance[mat];
    }

    public static int GetBlueprintCount(WearableData wData)
    {
        // A wearable without a level entry counts as having 0 blueprints.
        if (SaveData.Instance.wearableLevels.ContainsKey(wData.name))
        {
            return (int)SaveData.Instance.wearableLevels[wData.name].blueprints;
        }
        else
        {
            return 0;
        }
    }

    public static float GetStatMaterialDiscount(ResourceType mat)
    {
        float stat = 0f;

        // Only the five listed materials have a reduced-cost stat; any other type gives 0.
        switch (mat) {
            case ResourceType.bow: {
                stat = StatController.GetStat(CoffeeStat.bow_reduced_cost);
                break;
            }
            case ResourceType.briefcase: {
                stat = StatController.GetStat(CoffeeStat.briefcase_reduced_cost);
                break;
            }
            case ResourceType.cape: {
                stat = StatController.GetStat(CoffeeStat.cape_reduced_cost);
                break;
            }
            case ResourceType.jetpack: {
                stat = StatController.GetStat(CoffeeStat.jetpack_reduced_cost);
                break;
            }
            case ResourceType.scarf: {
                stat = StatController.GetStat(CoffeeStat.scarf_reduced_cost);
                break;
            } 
        }

        return stat;
    }

    public static bool HaveEnoughMaterials(WearableData wData)
    {
        // A wearable with no cost array can never be crafted.
        if (wData.cost == null)
        {
            return false;
        }

        for (int i = 0; i < wData.cost.Length; i++)
        {
            if (GetMaterialCount(wData.cost[i].mat) < wData.GetCurrentMaterialCost(wData.cost[i].mat))
            {
                return false;
            }
        }
        // Blueprints are checked separately from the cost array.
        if (GetBlueprintCount(wData) < wData.GetCurrentMaterialCost(ResourceType.blueprint))
        {
            return false;
        }
        return true;
    }

    public static bool DoCraft(WearableData wData)
    {
        if (HaveEnoughMaterials(wData))
        {
            // Materials are spent one at a time in cost order, and the method returns false at the
            // first spend that fails. Blueprints are spent last.
            for (int i = 0; i < wData.cost.Length; i++)
            {
                if (!CurrencyManager.Spend(wData.cost[i].mat, wData.GetCurrentMaterialCost(wData.cost[i].mat), $"Craft_{wData.name}"))
                {
                    return false;
                }
            }
            if (!CurrencyManager.SpendBlueprints(wData, wData.GetCurrentMaterialCost(ResourceType.blueprint)))
            {
                return false;
            }
            return true;
        }
        return false;
    }


    #endregion
}
