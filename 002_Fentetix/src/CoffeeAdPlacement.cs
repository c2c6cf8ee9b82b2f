/*
 * Extends the ad placement set with two rewarded-video placements, ids 100 and 101, each a static
 * instance that compares by reference. The list of every placement is the base list followed by
 * these two.
 */
using System;
using System.Collections.Generic;

public class CoffeeAdPlacement : AdPlacements
{
    public static readonly CoffeeAdPlacement CounterUnlockReduction = new CoffeeAdPlacement(100, "CounterUnlockReduction", AdPlacementType.RewardedVideo);
    public static readonly CoffeeAdPlacement DoubleIdleReward = new CoffeeAdPlacement(101, "DoubleIdleReward", AdPlacementType.RewardedVideo);

    private CoffeeAdPlacement(Int32 p_intValue, String p_stringValue, AdPlacementType p_type, Boolean p_initDict = false)
        : base(p_intValue, p_stringValue, p_type)
    {
        if (p_initDict)
        {
            InitDict();
        }
    }

    static CoffeeAdPlacement()
    {
        // The helper instance, with id -1 and an empty name, is built with p_initDict true and so
        // runs InitDict; static field initializers run first, so both placements already exist.
        _listProvider = new CoffeeAdPlacement(-1, string.Empty, AdPlacementType.RewardedVideo, true);
    }

    /// <summary>
    /// Hides the base static method; code calling it through AdPlacements gets the base version,
    /// without these two.
    /// </summary>
    public static new IEnumerable<AdPlacements> ListAdPlacements()
    {
        return new CoffeeAdPlacement(-1, string.Empty, AdPlacementType.RewardedVideo).GetList();
    }

    protected override IEnumerable<AdPlacements> GetList()
    {
        IEnumerable<AdPlacements> e = base.GetList();
        List<AdPlacements> a = new List<AdPlacements>();
        a.AddRange(e);
        a.AddRange(new[]
        {
            CounterUnlockReduction,
            DoubleIdleReward,
        });
        return a;
    }
}
