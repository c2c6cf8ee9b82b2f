/*
 * Looks up prestige balance data for a shop's current or next level, and spends shop currency to
 * advance the level. Each getter falls back to a neutral value when no data is found: infinite
 * cost, a multiplier of 1 and a gem reward of zero.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Fentetix;

public static class PrestigeManager {
    public static bool PrestigeShop(ShopData data)
    {
        if (null == data)
        {
            return false;
        }
        // A missing next level costs positive infinity, so the comparison fails and nothing is
        // spent.
        double cost = GetPrestigeCost(data, true);
        if (SaveData.Instance.currShopCurrency >= cost)
        {
            SaveData.Instance.currShopCurrency -= cost;
            data.prestigeLevel++;
            return true;
        }
        return false;
    }

    public static double GetPrestigeCost(ShopData sData, bool nextLevel = false)
    {
        PrestigeLevelGameBalance data = GetPrestigeData(sData, nextLevel);
        if (null != data)
        {
            return data.UnlockCost;
        }
        return double.PositiveInfinity;
    }

    public static double GetPrestigeMultiplier(ShopData sData, bool nextLevel = false)
    {
        PrestigeLevelGameBalance data = GetPrestigeData(sData, nextLevel);
        if (null != data)
        {
            return data.Multiplier;
        }
        return 1;
    }

    public static int GetPrestigeGemReward(ShopData sData, bool nextLevel = false)
    {
        PrestigeLevelGameBalance data = GetPrestigeData(sData, nextLevel);
        if (null != data)
        {
            return data.GemReward;
        }
        return 0;
    }

    private static PrestigeLevelGameBalance GetPrestigeData(ShopData sData, bool nextLevel)
    {
        // A null shop yields null. Otherwise the level must not exceed the shop's maximum and must
        // appear in its prestige array, which is searched linearly by Level.
        int level = (sData == null) ? 0 : (nextLevel ? sData.prestigeLevel + 1 : sData.prestigeLevel);
        if (sData != null && ShopConfigManager.AllShopData.ContainsKey(sData.ShopID) && level <= ShopConfigManager.AllShopData[sData.ShopID].MaxPrestige)
        {
            PrestigeLevelGameBalance[] prestigeLevelDatas = ShopConfigManager.AllShopData[sData.ShopID].PrestigeBalanceData;

            for (int i = 0; i < prestigeLevelDatas.Length; ++i)
            {
                if (prestigeLevelDatas[i].Level == level)
                {
                    return prestigeLevelDatas[i];
                }
            }
        }
        return null;
    }
}
