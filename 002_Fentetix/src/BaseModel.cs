/*
 * Holds a station's level, unlock flag and stored amount, and derives its per-second rate,
 * per-task amount, task duration and upgrade cost from ValueConstants base values. These are
 * scaled by StatController bonuses and, for rate and amount, by the current shop's prestige
 * multiplier. Upgrade checks the level cap and shop currency, awards bit boosts for each
 * multiplier threshold crossed, raises the level, fires OnLevelUp and then deducts the cost.
 * SimulateTime adds rate times seconds to the stored amount, and every write to containsAmount
 * raises OnAmountChange with the old and new values.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class BaseModel
{
    public bool isUnlocked = false;

    /// <summary>
    /// The level write goes through the virtual setter, so a subclass that overrides level decides
    /// where this starting value of 1 ends up.
    /// </summary>
    public BaseModel()
    {
        level = 1;
    }

    /// <summary>
    /// Not saved; owners such as the ConveyorData and CounterData constructors set it.
    /// </summary>
    [JsonIgnore]
    public StationType stationType;

    public virtual bool isAutomated { get; set; }
    public virtual int level { get; set; }
    [JsonIgnore]
    public virtual int tier { get { return 1; } }

    private double _amount = 0;
    public double containsAmount
    {
        get { return _amount; }
        // OnAmountChange fires on every assignment, including one that leaves the value unchanged.
        set
        {
            var oldValue = _amount;
            _amount = value;
            if(OnAmountChange != null)
            {
                OnAmountChange(oldValue, _amount);
            }
        }
    }

    public event Action OnLevelUp;

    public event Action<double, double> OnAmountChange;

    public virtual bool Upgrade(int levels = 1)
    {
        // The cap check uses the target level: at level 98 with a cap of 100, buying 2 levels
        // passes and buying 3 fails.
        if(level + levels > ValueConstants.GetLevelCap(stationType))
        {
            return false;
        }

        // Cost is computed from the level before the purchase.
        double cost = ValueConstants.GetUpgradeCost(tier, level, levels, stationType);

        bool canAfford = SaveData.Instance.currShopCurrency >= cost;
        if (canAfford)
        {
            // Threshold counting never starts below level 2.
            int profLevel = Mathf.Max(2, level);
            int currLevelDiff = levels;
            int nextThresholdLevel = ValueConstants.GetNextMultiplierIncreaseLevel(profLevel, stationType);
            int bitboost = 0;
            
            // Walks over each multiplier threshold the purchase reaches and adds one bit reward
            // per threshold. For example, going up 10 levels from level 5 with thresholds at 10
            // and 25: 15 >= 10 adds a reward and leaves 5 levels counted from 10, then 15 >= 25
            // ends the loop with one reward.
            while(profLevel + currLevelDiff >= nextThresholdLevel && currLevelDiff > 0)
            {
                bitboost += BitBoostController.NextBitBoostReward(ValueConstants.GetNextMultiplierLevel(profLevel, stationType), tier);
                currLevelDiff -= nextThresholdLevel - profLevel;
                profLevel = nextThresholdLevel;
                nextThresholdLevel = ValueConstants.GetNextMultiplierIncreaseLevel(profLevel, stationType);
                // A next threshold of -1 ends the loop.
                if(nextThresholdLevel == -1)
                {
                    break;
                }
            }

            BitBoostController.AwardBits(bitboost);

            // OnLevelUp handlers see the raised level but run before the currency is taken.
            level += levels;
            if(OnLevelUp != null)
            {
                OnLevelUp();
            }
            SaveData.Instance.currShopCurrency -= cost;
            return true;
        }

        return false;
    }

    public virtual double SimulateTime(int seconds, double maxAmount = -1)
    {
        // Example: fillRate 2 over 30 seconds gives 60, and with maxAmount 40 only 40 is added.
        // The default -1 means no cap, while 0 caps the fill at 0.
        double filledAmount = this.fillRate * seconds;

        if(maxAmount > -1)
        {
            filledAmount = Math.Min(filledAmount, maxAmount);
        }

        containsAmount += filledAmount;

        return filledAmount;
    }

    [JsonIgnore]
    public virtual double fillRate
    {
        get
        {
            //First we find out the rate value based on tier/level
            double baseValue = ValueConstants.GetValue(this.tier, this.level, stationType, StatType.Rate);

            //in our game stats don't have a base value ex: employees start at 15% faster, not at 1x 15% faster, level 0 at 15% faster... so we add 1 to the stat
            float percentBonus = 1 + StatController.GetStat(BaseModel.GetStatForStationStat(stationType, StatType.Rate));
            double prestigePercentBonus = PrestigeManager.GetPrestigeMultiplier(SaveData.CurrentShop);

            // Example: base 10, stat 0.15 and prestige multiplier 2 give 10 × 1.15 × 2 = 23 per
            // second.
            double total = baseValue * percentBonus * prestigePercentBonus;

            return total;
        }
    }

    [JsonIgnore]
    public virtual float taskTime
    {
        get
        {
            // Duration is one task's amount divided by the per-second rate, so 50 at 10 per second
            // takes 5 seconds.
            return (float)(finishTaskAmount * 1 / (fillRate * 1));
        }
    }

    [JsonIgnore]
    public virtual double upgradeCost
    {
        get
        {
            //First we find out the rate value based on tier/level
            double baseValue = ValueConstants.GetValue(this.tier, this.level, stationType, StatType.Upgrade);

            //in our game stats don't have a base value ex: employees start at 15% faster, not at 1x 15% faster, level 0 at 15% faster... so we add 1 to the stat
            float percentBonus = 1 + StatController.GetStat(BaseModel.GetStatForStationStat(stationType, StatType.Upgrade));

            // Uses the same base-times-(1 + stat) form as fillRate, but without the prestige
            // multiplier.
            double total = baseValue * percentBonus;

            return total;
        }
    }

    [JsonIgnore]
    public virtual double finishTaskAmount
    {
        get
        {
            //First we find out the rate value based on tier/level
            double baseValue = ValueConstants.GetValue(this.tier, this.level, stationType, StatType.Value);

            //in our game stats don't have a base value ex: employees start at 15% faster, not at 1x 15% faster, level 0 at 15% faster... so we add 1 to the stat
            float percentBonus = 1 + StatController.GetStat(BaseModel.GetStatForStationStat(stationType, StatType.Value));
            double prestigePercentBonus = PrestigeManager.GetPrestigeMultiplier(SaveData.CurrentShop);

            // Prestige multiplies both this and fillRate, so it cancels out of taskTime.
            double total = baseValue * percentBonus * prestigePercentBonus;

            return total;
        }
    }

    public static Stat GetStatForStationStat(StationType station, StatType statType)
    {
        // Any combination not listed below, including every other station type, returns Stat.none.
        Stat stat = Stat.none;
        switch (station)
        {
            // Cashier stations read the marketing stats.
            case StationType.Cashier:
                switch (statType)
                {
                    case StatType.Rate:
                        stat = CoffeeStat.marketing_speed_boost;
                        break;
                    case StatType.Value:
                        stat = CoffeeStat.marketing_value_boost;
                        break;
                    case StatType.Upgrade:
                        stat = CoffeeStat.marketing_upgrade_discount;
                        break;
                }
                break;
            case StationType.Coffee:
                switch (statType)
                {
                    case StatType.Rate:
                        stat = CoffeeStat.barista_speed_boost;
                        break;
                    case StatType.Value:
                        stat = CoffeeStat.barista_value_boost;
                        break;
                    case StatType.Upgrade:
                        stat = CoffeeStat.barista_upgrade_discount;
                        break;
                }
                break;
            case StationType.Collector:
                switch (statType)
                {
                    case StatType.Rate:
                        stat = CoffeeStat.collector_speed_boost;
                        break;
                    case StatType.Value:
                        stat = CoffeeStat.collector_value_boost;
                        break;
                    case StatType.Upgrade:
                        stat = CoffeeStat.collector_upgrade_discount;
                        break;
                }
                break;

        }

        return stat;
    }
}
