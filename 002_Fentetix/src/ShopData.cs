/*
 * Saved state of one shop: cashier level and automation, conveyor, counter rows, prestige level,
 * visit time, captain and outfit. The currency type is resolved from the shop config on first use
 * and then cached. PrestigeShop trades shop currency for a prestige level and resets the shop's
 * progress.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

[Serializable]
public class ShopData
{
    public ShopData(string id)
    {
        ShopID = id;
    }

    public string ShopID;
    public int cashierLevel = 1;
    public bool cashierAutomated;
    public ConveyorData conveyor = new ConveyorData();
    public List<CounterData> stations = new List<CounterData>();
    public int prestigeLevel = 0;
    public long lastVisitTime;
    [JsonIgnore]
    private string _currencyType;
    public string equippedCaptain;
    public PlayerOutfitData employeeOutfit = new PlayerOutfitData();

    public string GetCurrencyType()
    {
        // An unknown shop ID leaves the cache empty, so the lookup is retried on every call.
        if (string.IsNullOrEmpty(_currencyType))
        {
            _currencyType = string.Empty;
            if (ShopConfigManager.AllShopData.ContainsKey(this.ShopID))
            {
                _currencyType = ShopConfigManager.AllShopData[this.ShopID].moneyType;
            }
        }

        return _currencyType;
    }

    public bool PrestigeShop()
    {
        // With a maximum of 3, prestige is allowed from levels 0 and 1, so the level tops out at
        // 2.
        if(prestigeLevel + 1 >= ShopConfigManager.GetMaxPrestige(ShopID))
        {
            // Hit Max Prestige for this shop
            return false;
        }

        var currentCash = (double)SaveData.Instance.currShopCurrency;
        // The cost is for the current level, before the increment.
        var prestigeCost = ShopConfigManager.GetPrestigeCost(ShopID, prestigeLevel);
        if(currentCash >= prestigeCost)
        {
            SaveData.Instance.currShopCurrency -= prestigeCost;
            this.prestigeLevel++;
            // Rows, conveyor and cashier progress are reset; the ID, visit time, captain and
            // outfit are kept.
            this.stations = new List<CounterData>();
            this.conveyor = new ConveyorData();
            this.cashierLevel = 1;
            this.cashierAutomated = false;
            return true;
        }
        return false;
    }
}
