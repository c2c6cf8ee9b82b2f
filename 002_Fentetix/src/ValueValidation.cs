/*
 * Logs upgrade-cost figures from ValueConstants for Cashier stations, so bundle prices can be
 * checked against sums of single-level prices. It runs on enable and from an inspector button. The
 * private helpers log next scaling levels, cost and value ranges, and the largest affordable
 * purchase.
 */
using System;
using System.Text;
using Sirenix.OdinInspector;
using UnityEngine;

public class ValueValidation : MonoBehaviour
{
    public int _startLevel = 1;
    public int _quantity = 10;

    private void OnEnable()
    {
        DoValidation();
    }

    [Button("validate")]
    public void DoValidation()
    {
        int startLevel = _startLevel;
        int range = _quantity;
        double total = 0;
        StationType type = StationType.Cashier;
        // Each pass compares the price of buying i+1 levels at once from startLevel with the
        // running sum of single-level prices. For example, with start 1 and i = 2, the bundle
        // covers levels 1 to 3 and total holds the costs of levels 1, 2 and 3, so the two logged
        // figures can be compared directly.
        for (int i = 0; i < range; i++)
        {
            double bundleCost = ValueConstants.GetUpgradeCost(1, startLevel, i+1, type);
            double singleCost = ValueConstants.GetUpgradeCost(1, startLevel + i, 1, type);
            total += singleCost;
            Debug.Log("VALUE VALIDATION: level: " + (startLevel + i) + " quantity: " + i + " bundleCost: " + bundleCost + " accumulatedCost: " + total);
        }

        // Logs how many levels from _startLevel a fixed money amount buys at tier 1.
        int max = ValueConstants.GetMaxAffordable(5.778084e+06, 1, _startLevel, StationType.Cashier);
        Debug.Log("max purchase: " + max);
    }

    private void ValidateNextScalingLevel(int p_startLevel, int p_endLevel, StationType p_type)
    {
        StringBuilder log = new StringBuilder();
        log.Append("Next scaling level for " + p_type.ToString() + ": \n");
        // p_endLevel is exclusive.
        for (int i = p_startLevel; i < p_endLevel; i++)
        {
            log.Append(i.ToString() + " -- " + ValueConstants.GetNextMultiplierIncreaseLevel(i, p_type) + "\n");
        }

        Debug.Log(log.ToString());
    }

    private double ValidatePurchaseRange(int p_tier, int p_startLevel, int p_quantity, StationType p_station)
    {
        StringBuilder log = new StringBuilder();

        double value = ValueConstants.GetUpgradeCost(p_tier, p_startLevel, p_quantity, p_station);
        log.Append("Validate purchase range: " + p_station.ToString() + " Tier " + p_tier + " -- " + p_startLevel + "->" + p_quantity + " = " + value);
        Debug.Log(log.ToString());
        return value;
    }

    private double ValidateValueRange(StationType p_type, StatType p_stat, int p_tier, int p_maxLevel, int p_startLevel = 0)
    {
        StringBuilder log = new StringBuilder();
        log.Append(p_type.ToString() + p_stat.ToString() + " " + p_tier + "\n");
        double total = 0;
        // p_maxLevel is inclusive, so levels 0 to 3 log and sum four values.
        for (int i = p_startLevel; i <= p_maxLevel; i++)
        {
            double value = ValueConstants.GetValue(p_tier, i, p_type, p_stat);
            total += value;
            log.Append(p_tier + "." + i + " -- " + value + "\n");
        }

        log.Append("total value: " + total);
        Debug.Log(log.ToString());
        return total;
    }

    private bool CheckSingleValuesAddUpProperly(int p_tier, int p_startLevel, int p_quantity, StationType p_station)
    {
        double bundleValue = ValueConstants.GetUpgradeCost(p_tier, p_startLevel, p_quantity, p_station);
        double singleTotal = 0;
        for (int i = p_startLevel; i < p_startLevel + p_quantity; i++)
        {
            singleTotal += ValueConstants.GetValue(p_tier, i, p_station, StatType.Upgrade);
        }

        // Comparing floors tolerates fractional drift: 10.2 and 10.9 count as equal, while 10.9
        // and 11.1 do not.
        return Math.Floor(bundleValue) == Math.Floor(singleTotal);
    }

    private void ValidateMaxPurchase(int p_tier, int p_startLevel, double p_money, StationType p_station)
    {
        StringBuilder log = new StringBuilder();

        int max = ValueConstants.GetMaxAffordable(p_money, p_tier, p_startLevel, p_station);
        // The cost of exactly max levels is logged beside the money so the two can be compared.
        log.Append("Validate max purchase: " + p_station.ToString() + " Tier " + p_tier + " -- " + p_startLevel + "->" + p_money + " = " + max + " -- " + ValueConstants.GetUpgradeCost(p_tier, p_startLevel, max, p_station));
        Debug.Log(log.ToString());
    }
}
