/*
 * Caches the shop balance entries by shop name and answers multiplier, prestige-cost and
 * max-prestige lookups from that cache. Unknown shops fall back to 0, or to 1 for a prestige
 * multiplier above level 0. The static constructor fills the cache before first use, and Init
 * reloads it whenever the game balance is refreshed.
 */
using System.Collections.Generic;
using System;
using Fentetix;
using UnityEngine;
public static class ShopConfigManager
{

    public static Dictionary<string, ShopGameBalanceData> AllShopData = new Dictionary<string, ShopGameBalanceData>();
    static bool hasInit = false;
    /// <summary>
    /// Runs once, before the first access to any static member, so AllShopData is filled before any
    /// lookup.
    /// </summary>
    static ShopConfigManager()
    {
        if (!hasInit)
        {
            Init();
        }

    }

    public static double GetShopBaseMultiplier()
    {
        return GetShopBaseMultiplier(SaveData.Instance.lastShopID);
    }

    public static double GetShopBaseMultiplier(string shopId)
    {
        if (AllShopData.ContainsKey(shopId))
        {
            return AllShopData[shopId].ShopValueMultiplier;
        }
        // Unknown shop ids give a multiplier of 0, not 1.
        return 0;
    }

    public static Sprite GetShopIcon(string shopId)
    {
        return SpriteDataMapping<CityIcons>.Instance.GetIcon(shopId);
    }

    public static double GetPrestigeMultiplierRate()
    {
        return GetPrestigeMultiplierRate(SaveData.CurrentShop.ShopID, SaveData.CurrentShop.prestigeLevel);
    }

    /// <summary>
    /// Prestige level 0 means no prestige and returns the base multiplier. Level n reads
    /// PrestigeBalanceData[n - 1], clamped first to MaxPrestige and then to the array bounds. For
    /// example, level 3 with MaxPrestige 5 and a two-entry array gives index 2, then clamps it to
    /// 1.
    /// </summary>
    public static double GetPrestigeMultiplierRate(string shopId, int prestigeLevel)
    {
        int realPrestigeLevel = prestigeLevel - 1;
        if(realPrestigeLevel < 0)
        {
            return GetShopBaseMultiplier(shopId);
        }
        if(AllShopData.ContainsKey(shopId))
        {
            var shopConfig = AllShopData[shopId];
            int prestigeLevelClamped = Mathf.Clamp(realPrestigeLevel, 0, shopConfig.MaxPrestige);
            //Maybe because of modification of max level? Array size doenst match but there's still shop data for that prestige level
            prestigeLevelClamped = Mathf.Clamp(prestigeLevelClamped, 0, shopConfig.PrestigeBalanceData.Length - 1);
            return shopConfig.PrestigeBalanceData[prestigeLevelClamped].Multiplier;
        }
        return 1;
    }

    /// <summary>
    /// Reads the shop's current prestige level from the save. Shops missing from the save cost 0.
    /// </summary>
    public static double GetPrestigeCost(string shopId)
    {
        if(SaveData.Instance.shops.ContainsKey(shopId))
        {
            ShopData shopData = SaveData.Instance.shops[shopId];
            return GetPrestigeCost(shopId, shopData.prestigeLevel);
        }
        return 0;
    }

    /// <summary>
    /// Unlike the multiplier lookup, this indexes by prestigeLevel without subtracting one, so
    /// level 0 reads entry 0. The same double clamp keeps the index inside MaxPrestige and the
    /// array.
    /// </summary>
    public static double GetPrestigeCost (string shopId, int prestigeLevel)
    {
        if (AllShopData.ContainsKey(shopId))
        {
            var shopConfig = AllShopData[shopId];
            int prestigeLevelClamped = Mathf.Clamp(prestigeLevel, 0, shopConfig.MaxPrestige);
            //Maybe because of modification of max level? Array size doenst match but there's still shop data for that prestige level
            prestigeLevelClamped = Mathf.Clamp(prestigeLevelClamped, 0, shopConfig.PrestigeBalanceData.Length - 1);
            return shopConfig.PrestigeBalanceData[prestigeLevelClamped].UnlockCost;
        }
        return 0;
    }

    public static int GetMaxPrestige(string shopId)
    {
        if (AllShopData.ContainsKey(shopId))
        {
            var shopConfig = AllShopData[shopId];
            return shopConfig.MaxPrestige;
        }
        return 0;
    }


    public static void Init()
    {
        hasInit = true;
        // Clearing first lets a balance refresh rebuild the cache. Add throws if two config
        // entries share a name.
        AllShopData.Clear();
        foreach (var entry in ShopConfigGameBalance.Instance.shopConfigData)
        {
            AllShopData.Add(entry.name, entry);
        }
        // Removing before adding keeps exactly one Init subscription, however many times Init
        // runs.
        FentetixCoreGameBalance.OnGameBalanceRefreshed -= Init;
        FentetixCoreGameBalance.OnGameBalanceRefreshed += Init;
        Validate();
    }
    static void Validate()
    {

    }
}
