using Newtonsoft.Json;
using System;
using UnityEngine;

[Serializable]
public class WearableData
{

    public string name;
    private const string TitleLocPrefix = "WEARABLE/";
    public Slot slot;
    public Rarity rarity;
    public SetType set;
    public int upgrade_secs;
    
    public CoffeeStatPair[] mods;
    public WearableDataCostPair[] cost;

    [Serializable]
    public class WearableDataCostPair
    {
        public ResourceType mat;
        public int count;
        public float upgrade_multiplier;
    }
    /// <summary>
    /// Gets the cost for the material type if the wearable is to be updated to specific level.
    /// </summary>
    /// <param name="material">Material to craft.</param>
    /// <param name="level">Level of the wearable to be upgraded to.</param>
    /// <returns>The material cost for the wearable to upgrade to the specific level.</returns>
    public int GetMaterialCostForLevel(ResourceType material, int level = 1)
    {
        if(material == ResourceType.blueprint)
        {
            //Should not have any upgrade costs beyond bps
            if(level == 1)
            {
                // The first blueprint craft always costs exactly one.
                return 1;
            }
            int bp_seed_cost = 0;
            switch(rarity)
            {
                case Rarity.common:
                    bp_seed_cost = GameBalance.Instance.bp_common_seed;
                    break;
                case Rarity.rare:
                    bp_seed_cost = GameBalance.Instance.bp_rare_seed;
                    break;
                case Rarity.epic:
                    bp_seed_cost = GameBalance.Instance.bp_epic_seed;
                    break;
                case Rarity.legendary:
                    bp_seed_cost = GameBalance.Instance.bp_legendary_seed;
                    break;
            }
            //Max is used so that base cost is at least 1 and offset can be used.
            return Math.Max(1, (bp_seed_cost * GameBalance.Instance.bp_cost_scalar * level) + GameBalance.Instance.bp_cost_offset);
        }
        for(int i = 0; i < cost.Length; ++i)
        {
            if(cost[i].mat == material)
            {
                float discount = CraftingController.GetStatMaterialDiscount(material);
                float discountScalar = (1f - discount);

                int materialCost = 0;
                //If we are past the first level we need to use the upgrade scalar
                if(cost[i].upgrade_multiplier > 0f && level > 1)
                {
                    //Level -1 is required because we are using the cost at the level of the wearables first upgrade.
                    materialCost = (int)(cost[i].count * ((level -1) * cost[i].upgrade_multiplier));
                }
                else //Otherwise just use the base cost value.
                {
                    materialCost = cost[i].count;
                }

                // E.g. cost 30 with discount 0.2 rounds 24.0 to 24; a discount over 1 makes the
                // cost negative.
                int val = Mathf.RoundToInt(materialCost * discountScalar);

                return val;
            }
        }

        // Materials not in the cost list cost nothing.
        return 0;
    }

    public int GetCurrentMaterialCost(ResourceType material)
    {
        int lvl = WearableManager.GetWearableNextLevel(name);
        return GetMaterialCostForLevel(material, lvl);
    }

    public int GetCurrentUpgradeTime()
    {
        return Math.Max(1, upgrade_secs); // math helps to clamp to a minimum of 1 second
    }

    public string GetItemNameLoc()
    {
        // ToLower uses the current culture.
        return TitleLocPrefix + name.ToLower();
    }

    /// <summary>
    /// Newtonsoft's ShouldSerialize naming convention, matched by member name.
    /// </summary>
    public bool ShouldSerializeset()
    {
        // don't serialize the field if it is 'none'
        return set != SetType.none;
    }
}
