/*
 * Saved state of one counter row: its two station models, which read the row's tier and automation
 * flag, its unlock and barrier state, and its tier-based costs. customerChargeAmount and
 * amountOrderedThisCustomer are not saved and start at 0 after loading.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

[Serializable]
public class CounterData
{
    public CounterStationData cashierData;
    public CounterStationData coffeeMachineData;

    public bool isUnlocked = false;
    public bool isUnlocking = false;

    public bool barrierBroken = false;
    public bool isAutomated = false;

    public int tier;

    [JsonIgnore]
    public double customerChargeAmount = 0;
    [JsonIgnore]
    public double amountOrderedThisCustomer = 0;

    public double unlockSecondsRemaining;

    [JsonIgnore]
    public bool customerServed
    {
        get
        {
            return this.amountOrderedThisCustomer > 0 ;
        }
    }

    [JsonIgnore]
    public double barrierCost
    {
        get
        {
            return ValueConstants.GetBarrierCost(tier);
        }
    }

    [JsonIgnore]
    public bool hasBarrier
    {
        get
        {
            return barrierCost > 0;
        }
    }

    [JsonIgnore]
    public double UnlockCashCost
    {
        get
        {
            return ValueConstants.GetValue(tier, 0, StationType.Coffee, StatType.Upgrade);
        }
    }

    [JsonIgnore]
    public int UnlockGemCost
    {
        get
        {
            // Example: tier 3 at 10 gems per tier costs 30.
            return tier * GameBalance.Instance.unlock_gem_cost_per_tier;
        }
    }

    public CounterData()
    {
        // Both models get this row as parent, so they read its tier and automation flag. Both are
        // given StationType.Coffee, which their stat, cost and value lookups then use.
        cashierData = new CounterStationData(this);
        cashierData.stationType = StationType.Coffee;
        coffeeMachineData = new CounterStationData(this);
        coffeeMachineData.stationType = StationType.Coffee;
    }

    public void SimulateTime(int seconds)
    {
        if (this.isUnlocked)
        {
            // Offline example starting from empty: the machine makes 5 per second and the cashier
            // fills 8 per second. Over 10 seconds the cashier gains min(80, 50) = 50, the machine
            // takes all 50, and the cashier ends where it began.
            double initialMakeValue = coffeeMachineData.fillRate * seconds;
            cashierData.SimulateTime(seconds, initialMakeValue);
            double filled = coffeeMachineData.SimulateTime(seconds, cashierData.containsAmount);
            cashierData.containsAmount -= filled;
        }
    }

    public double GetTotalUnlockTime()
    {
        return ValueConstants.GetUnlockSeconds(tier);
    }

    public int GetInstantUnlockGemCost()
    {
        // Remaining seconds are truncated to a whole number.
        return CurrencyManager.GetInstantUnlockGemCost((int)unlockSecondsRemaining, tier);
    }
}
