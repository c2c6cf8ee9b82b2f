/*
 * Serializable balance rows for a shop and its prestige levels, plus the shop's localization key.
 */
using System;
using UnityEngine;
using Fentetix;



[Serializable]
public class PrestigeLevelGameBalance
{
    public int Level;
    public double UnlockCost;
    public double Multiplier;
    public int GemReward;
}

[Serializable]
public class ShopGameBalanceData
{
    private const string TitleLocPrefix = "CITY/";

    public string name;
    public double ShopCost;
    public double ShopValueMultiplier = 1.0;
    public string moneyType;

    [Header("Map")]
    public MapContinent continent;
    public int continentCountryIndex;
    public MoonTickLocation moonTickLocation;


    [Header("Prestige")]
    public int MaxPrestige;
    public PrestigeLevelGameBalance[] PrestigeBalanceData;

    /// <summary>
    /// Builds the key by prefixing the lowercased name, so a name of Harbor gives CITY/harbor.
    /// </summary>
    public string GetShopNameLoc() {
        return TitleLocPrefix + this.name.ToLower();
    }
}
