/*
 * Derives station stats (rate, value and upgrade cost) per tier and level from the GameBalance
 * seed and scaling tables. GetValue reads a static cache and otherwise calls GetCalculatedValue,
 * which recurses down to the last scaling breakpoint and multiplies by that breakpoint's factor
 * once per level above it. GetUpgradeCost sums several levels as geometric series, one per stretch
 * between breakpoints. GetMaxAffordable inverts those sums with logarithms. Breakpoint lists,
 * neighbour lookups and computed values are kept in static dictionaries filled on first use, so
 * later changes to the GameBalance tables do not reach entries already stored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ValueConstants
{
    /// <summary>
    /// Keys of each station type's scaling table as a list; the code treats them as ascending and
    /// the last one as the level cap.
    /// </summary>
    private static Dictionary<StationType, List<int>> multiplierChangeLevelCacheDict = new Dictionary<StationType, List<int>>();
    /// <summary>
    /// Memos of the last and next breakpoint for a level, per station type.
    /// </summary>
    private static Dictionary<StationType, Dictionary<int, int>> nextLowestLevelCacheDict = new Dictionary<StationType, Dictionary<int, int>>();
    private static Dictionary<StationType, Dictionary<int, int>> nextHighestLevelCacheDict = new Dictionary<StationType, Dictionary<int, int>>();
    /// <summary>
    /// Computed values by station type, tier and level. Only these three types have entries.
    /// </summary>
    private static Dictionary<StationType, Dictionary<int, Dictionary<int, ValueData<double>>>> cachingDict =
            new Dictionary<StationType, Dictionary<int, Dictionary<int, ValueData<double>>>>()
    {
        { StationType.Cashier, new Dictionary<int, Dictionary<int, ValueData<double>>>() },
        { StationType.Coffee, new Dictionary<int, Dictionary<int, ValueData<double>>>() },
        { StationType.Collector, new Dictionary<int, Dictionary<int, ValueData<double>>>() }
    };

    /// <summary>
    /// Stat bag keyed by StatType. A missing stat reads as default(T), which is 0 for double, and
    /// the caches rely on 0 meaning "not computed".
    /// </summary>
    public class ValueData<T>
    {
        private Dictionary<StatType, T> m_dict = new Dictionary<StatType, T>();

        public T Rate { get { return this[StatType.Rate]; } set { this[StatType.Rate] = value; } }
        public T Value { get { return this[StatType.Value]; } set { this[StatType.Value] = value; } }
        public T Upgrade { get { return this[StatType.Upgrade]; } set { this[StatType.Upgrade] = value; } }
        public T this[StatType key]
        {
            get { return m_dict.ContainsKey(key) ? m_dict[key] : default(T); }
            set { m_dict[key] = value; }
        }
    }

    public static int GetMaxCounters()
    {
        return GameBalance.Instance.coffee_seed_scaling.Count;
    }

    /// <summary>
    /// Unlock time is the Rate of the tier's research seed, and GetBarrierCost uses its Value; a
    /// tier without a seed gives 0.
    /// </summary>
    public static double GetUnlockSeconds(int tier)
    {
        return GameBalance.Instance.coffee_research_seeds.ContainsKey(tier) ? GameBalance.Instance.coffee_research_seeds[tier].Rate : 0;
    }

    public static double GetBarrierCost(int tier)
    {
        return GameBalance.Instance.coffee_research_seeds.ContainsKey(tier) ? GameBalance.Instance.coffee_research_seeds[tier].Value : 0;
    }

    /// <summary>
    /// Non-cashier speed grows with the base-2 log of the level: level 1 adds 0, and level 8 adds
    /// 0.05 × 3 = 0.15.
    /// </summary>
    public static float GetMoveSpeed(int p_level, StationType p_type)
    {
        if (p_type == StationType.Cashier)
            return 0.8f;
        else
            return GameBalance.Instance.hook_speed + 0.05f * Mathf.Log(p_level, 2);
    }

    /// <summary>
    /// Uses the entry with the largest key not above the level: with keys 1, 5 and 10, level 7 uses
    /// key 5. Levels below 1 count as 1.
    /// </summary>
    public static int GetCollectorCount(int p_level)
    {
        if (p_level < 1)
            p_level = 1;

        var dictionary = GameBalance.Instance.collector_count_levels;
        var key = dictionary.Keys.Where(i => i <= p_level).OrderByDescending(i => i).FirstOrDefault();

        return dictionary[key];
    }

    /// <summary>
    /// 1-based position of the largest multiplier level at or below p_level. With the list 10, 25,
    /// 50, level 30 gives 2 and any level under 10 gives 1.
    /// </summary>
    public static int GetMultiplierLevel(int p_level, StationType p_type)
    {
        var list = GetMultiplierLevelList(p_type);

        if (p_level < list[0])
            return 1;

        var value = list.Where(i => i <= p_level).OrderByDescending(i => i).FirstOrDefault();
        var index = list.IndexOf(value);

        return index + 1;
    }

    /// <summary>
    /// 1-based position of the smallest multiplier level above p_level, or the last position when
    /// none is above. With 10, 25, 50, both level 30 and level 60 give 3.
    /// </summary>
    public static int GetNextMultiplierLevel(int p_level, StationType p_type)
    {
        var list = GetMultiplierLevelList(p_type);

        if (p_level < list[0])
            return 1;

        var value = 0;
        value = list.Where(i => i > p_level).OrderBy(i => i).FirstOrDefault();

        // FirstOrDefault yields 0 when nothing is above, so 0 marks "past the last level".
        if (value == 0)
            value = list[list.Count - 1];

        var index = list.IndexOf(value);

        return index + 1;
    }

    /// <summary>
    /// Breakpoint above p_level: with 1, 25, 50, 100, levels 25 and 30 both give 50. Levels at or
    /// under the first breakpoint give the first, and levels at or over the cap give the cap.
    /// </summary>
    public static int GetNextEffectiveMultiplierLevel(int p_level, StationType p_type)
    {
        var list = GetMultiplierChangeLevelList(p_type);
        var cap = list[list.Count - 1];

        if (p_level <= list[0])
            return list[0];

        if (p_level >= cap)
            return cap;

        if (nextHighestLevelCacheDict.ContainsKey(p_type))
        {
            var dict = nextHighestLevelCacheDict[p_type];
            if (dict.ContainsKey(p_level))
            {
                return dict[p_level];
            }
        }
        else
        {
            nextHighestLevelCacheDict.Add(p_type, new Dictionary<int, int>());
        }

        // A level sitting on a breakpoint belongs to the stretch that starts there.
        for (var i = 0; i < list.Count - 1; i++)
        {
            if (p_level >= list[i] && p_level < list[i + 1])
            {
                cap = list[i + 1];
                break;
            }
        }

        nextHighestLevelCacheDict[p_type].Add(p_level, cap);

        return cap;
    }

    /// <summary>
    /// Breakpoint at or below p_level, whose factor applies to p_level: with 1, 25, 50, 100, levels
    /// 25 and 30 both give 25.
    /// </summary>
    public static int GetLastEffectiveMultiplierLevel(int p_level, StationType p_type)
    {
        var list = GetMultiplierChangeLevelList(p_type);
        var cap = list[list.Count - 1];

        if (p_level <= list[0])
            return list[0];

        if (p_level >= cap)
            return cap;

        if (nextLowestLevelCacheDict.ContainsKey(p_type))
        {
            var dict = nextLowestLevelCacheDict[p_type];
            if (dict.ContainsKey(p_level))
            {
                return dict[p_level];
            }
        }
        else
        {
            nextLowestLevelCacheDict.Add(p_type, new Dictionary<int, int>());
        }

        for (var i = 0; i < list.Count - 1; i++)
        {
            if (p_level >= list[i] && p_level < list[i + 1])
            {
                cap = list[i];
                break;
            }
        }

        nextLowestLevelCacheDict[p_type].Add(p_level, cap);

        return cap;
    }

    public static int GetLevelCap(StationType p_type)
    {
        var list = GetMultiplierChangeLevelList(p_type);
        return list[list.Count - 1];
    }

    /// <summary>
    /// Same search as GetLastEffectiveMultiplierLevel, but over the multiplier level list and
    /// without memoizing.
    /// </summary>
    public static int GetLastMultiplierIncreaseLevel(int p_level, StationType p_type)
    {
        var list = GetMultiplierLevelList(p_type);
        var cap = list[list.Count - 1];

        if (p_level <= list[0])
            return list[0];

        if (p_level >= cap)
            return cap;

        for (var i = 0; i < list.Count - 1; i++)
        {
            if (p_level >= list[i] && p_level < list[i + 1])
            {
                cap = list[i];
                break;
            }
        }

        return cap;
    }

    /// <summary>
    /// Smallest multiplier level above p_level; gives the first level when p_level is below the
    /// list and the last level when none is above.
    /// </summary>
    public static int GetNextMultiplierIncreaseLevel(int p_level, StationType p_type)
    {
        var list = GetMultiplierLevelList(p_type);

        if (p_level < list[0])
            return list[0];

        var level = list.Where(i => i > p_level).OrderBy(i => i).FirstOrDefault();

        if (level == 0)
            return list[list.Count - 1];

        return level;
    }

    /// <summary>
    /// Only coffee stations vary by tier, so other types read tier 1. Levels above the cap have
    /// value 0.
    /// </summary>
    public static double GetValue(int p_tier, int p_level, StationType p_station, StatType p_stat)
    {
        if (p_station != StationType.Coffee)
            p_tier = 1;

        if (p_level > GetLevelCap(p_station))
            return 0;

        var value = GetCachedValue(p_tier, p_level, p_stat, p_station);

        // A stored 0 looks the same as a missing entry, so a real 0 is recomputed on every call.
        if (value == 0)
            value = GetCalculatedValue(p_tier, p_level, p_stat, p_station);

        return value;
    }

    /// <summary>
    /// Total cost of levels p_startLevel up to p_startLevel + p_quantity - 1, stopped at the cap.
    /// Example with breakpoints 1, 25, 50, start 20 and quantity 10: levels 20–24 are summed with
    /// the factor of 1. The loop then stops at 50, which is past level 30, and levels 25–29 are
    /// summed with the factor of 25.
    /// </summary>
    public static double GetUpgradeCost(int p_tier, int p_startLevel, int p_quantity, StationType p_station)
    {
        if (p_quantity < 1)
            return 0;

        if (p_quantity == 1)
            return GetValue(p_tier, p_startLevel, p_station, StatType.Upgrade);
        
        else
        {
            // The running total starts with the start level's own cost, which is why the segment
            // sums below subtract or skip it when they begin at p_startLevel.
            var cost = GetValue(p_tier, p_startLevel, p_station, StatType.Upgrade);
            var dict = GetScalingDict(p_station);

            // The first stretch uses the factor of the breakpoint at or below the start; the loop
            // begins at the breakpoint above it.
            var baseLevel = GetLastEffectiveMultiplierLevel(p_startLevel, p_station);
            var nextScalingLevel = GetNextEffectiveMultiplierLevel(p_startLevel, p_station);
            var scaleFactor = dict[baseLevel].Upgrade;

            var list = GetMultiplierChangeLevelList(p_station);
            var nextScalingIndex = list.IndexOf(nextScalingLevel);

            var levelCap = GetLevelCap(p_station);

            var currLevel = p_startLevel;
            var lastLevel = Mathf.Min(p_startLevel + p_quantity, levelCap);

            var lastBaseLevel = baseLevel;

            var result = cost;

            for (var i = nextScalingIndex; i < list.Count; i++)
            {
                var nextScalingIntervalLevel = list[i];

                // A breakpoint past the last level ends the walk; the remaining levels are priced
                // after the loop.
                if (nextScalingIntervalLevel > lastLevel)
                {
                    //final segment
                    scaleFactor = dict[lastBaseLevel].Upgrade;
                    break;
                }

                var segmentLevelQuantity = nextScalingIntervalLevel - currLevel;

                // calc levels up to next increment
                if (segmentLevelQuantity > 0)
                {
                    // Series over the levels from currLevel up to the breakpoint, where each level
                    // costs the previous one times scaleFactor.
                    if (segmentLevelQuantity > 1)
                    {
                        var costTemp = GetUpgradeCost(p_tier, currLevel, 1, p_station);

                        // The start level's cost is already in the running total, so it is not
                        // added again here.
                        result += GetSeriesCost(costTemp, scaleFactor, segmentLevelQuantity);
                        if (currLevel == p_startLevel) result -= costTemp;

                        currLevel = nextScalingIntervalLevel;
                    }
                    else if (segmentLevelQuantity == 1)
                    {
                        var costTemp = GetUpgradeCost(p_tier, currLevel, 1, p_station);
                        if (currLevel != p_startLevel) result += costTemp;
                        currLevel += 1;
                    }
                }

                lastBaseLevel = nextScalingIntervalLevel;
                scaleFactor = dict[nextScalingIntervalLevel].Upgrade;
            }

            // remaining levels
            var remainingLevels = lastLevel - currLevel;

            // Levels between the last breakpoint passed and lastLevel are priced the same way,
            // with that breakpoint's factor.
            if (remainingLevels > 0)
            {
                if (remainingLevels > 1)
                {
                    var costTemp = GetUpgradeCost(p_tier, currLevel, 1, p_station);

                    result += GetSeriesCost(costTemp, scaleFactor, remainingLevels);

                    // fix the counter that gets unnecessary charge from calcs (because it will be finished buying)
                    if (currLevel == p_startLevel) result -= costTemp;
                }
                else if (remainingLevels == 1)
                {
                    var costTemp = GetUpgradeCost(p_tier, currLevel, 1, p_station);
                    result += costTemp;
                }
            }

            return System.Math.Round(result);
        }
    }

    /// <summary>
    /// Buys whole stretches between breakpoints while they fit and solves the first stretch that
    /// does not fit in closed form. Returns 0 at the cap or when the first level alone costs more
    /// than p_money.
    /// </summary>
    public static int GetMaxAffordable(double p_money, int p_tier, int p_startLevel, StationType p_station)
    {
        if (p_startLevel >= GetLevelCap(p_station))
            return 0;
        
        var startCost = GetUpgradeCost(p_tier, p_startLevel, 1, p_station);
        if (startCost > p_money)
            return 0;

        var dict = GetScalingDict(p_station);

        var baseLevel = GetLastEffectiveMultiplierLevel(p_startLevel, p_station);
        var scaleFactor = dict[baseLevel].Upgrade;

        var list = GetMultiplierChangeLevelList(p_station);

        // The loop starts at the breakpoint at or below the start. That entry gives a zero or
        // negative quantity, so it buys nothing.
        var nextScalingIndex = list.IndexOf(baseLevel);

        var currLoopLevel = p_startLevel;
        var numBuyable = 0;

        for (var i = nextScalingIndex; i < list.Count; i++)
        {
            var nextScalingLevel = list[i];

            var segmentLevelQuantity = nextScalingLevel - currLoopLevel;

            if (segmentLevelQuantity < 0)
                continue;

            var segCost = GetUpgradeCost(p_tier, currLoopLevel, segmentLevelQuantity, p_station);
            Debug.Log("curr level: " + currLoopLevel + " next scaling: " + nextScalingLevel + " level diff: " + segmentLevelQuantity + " segmentCost: " + segCost);

            if (p_money < segCost)
            {
                // the remainder of money can't buy the rest of the levels, do log math
                if (scaleFactor != 1)
                {
                    // Solves c(f^n - 1)/(f - 1) ≤ m for n. Example: start cost 100, factor 2,
                    // money 700 gives floor(log2(1 + 700/100)) = 3 levels (100 + 200 + 400).
                    var quantity = (int)System.Math.Floor(System.Math.Log(1 + (scaleFactor - 1) * p_money / startCost) / Mathf.Log(scaleFactor));

                    return numBuyable + quantity;
                }

                // With a factor of 1 every level in the segment costs the same.
                return numBuyable + (int)System.Math.Floor(p_money / startCost);
            }
            else
            {
                // buy all the levels upto the next increment
                numBuyable += segmentLevelQuantity;
                p_money -= segCost;

                Debug.Log("num buyable: " + numBuyable + " remaining money: " + p_money + " segment cost: " + segCost);
            }

            // The next stretch uses this breakpoint's factor and the single-level cost at it.
            scaleFactor = dict[nextScalingLevel].Upgrade;
            currLoopLevel = nextScalingLevel;
            startCost = GetUpgradeCost(p_tier, currLoopLevel, 1, p_station);
        }

        // Every level up to the cap is already counted, so no money is spent past it.
        if (currLoopLevel >= GetLevelCap(p_station))
            return numBuyable;

        // Money left beyond the last breakpoint buys levels by the same closed form, using the
        // last factor.
        var finalCheck = System.Math.Log(1 + (scaleFactor - 1) * p_money / startCost) / Mathf.Log(scaleFactor);

        return (int)System.Math.Floor(finalCheck) + numBuyable;
    }

    // Sum of p_count level costs starting at p_firstCost, each scaled by p_factor from the one before.
    private static double GetSeriesCost(double p_firstCost, float p_factor, int p_count)
    {
        // The closed form divides by p_factor - 1, so a factor of 1 becomes a plain product.
        if (p_factor == 1)
            return p_firstCost * p_count;

        // Example: first cost 100, factor 2, count 3 gives 100 × (8 - 1) / 1 = 700.
        return (p_firstCost * (Mathf.Pow(p_factor, p_count) - 1)) / (p_factor - 1);
    }
        #region calc

        /// <summary>
        /// Level 1 and below read the seed tables; higher levels scale the value from the
        /// breakpoint at or below. Results are stored in the cache.
        /// </summary>
        private static double GetCalculatedValue(int p_tier, int p_level, StatType p_statType, StationType p_station)
    {
        if (HasCachedValue(p_tier, p_level, p_statType, p_station))
            return GetCachedValue(p_tier, p_level, p_statType, p_station);

        if (p_level <= 1)
        {
            // returns seed value
            if (p_tier <= 0)
                p_tier = 1;

            // Collector and cashier seeds are read only for tier 1.
            if (p_station == StationType.Collector || p_station == StationType.Cashier)
            {
                p_tier = 1;
            }

            var dict = GetSeedDict(p_station);
            if (dict.ContainsKey(p_tier))
                return dict[p_tier][p_statType];

            // A coffee tier with no seed starts from the tier 1 seed and multiplies in every
            // coffee_seed_scaling factor keyed at or below the tier. With entries only at keys 2
            // (1.5) and 3 (2), tier 3 gets the tier 1 seed × 3.
            if (p_station == StationType.Coffee)
            {
                // compound the difference
                var filteredDict = GameBalance.Instance.coffee_seed_scaling.Where(kvp => kvp.Key <= p_tier);
                var result = dict[1][p_statType];

                foreach (KeyValuePair<int, ValueData<double>> kvp in filteredDict)
                {
                    result *= kvp.Value[p_statType];
                }

                SetCachedValue(p_tier, p_level, p_statType, p_station, result);

                return result;
            }

            // Other types fall back to the nearest lower tier that has a seed.
            while (!dict.ContainsKey(p_tier))
            {
                p_tier--;

                if (p_tier < 0)
                    break;

                if (dict.ContainsKey(p_tier))
                    return dict[p_tier][p_statType];
            }
        }

        // calculate the value
        var scaleDict = GetScalingDict(p_station);

        // Example with breakpoints 1, 25, 50: level 30 takes the value at 25 and applies the
        // factor of 25 five times. Level 25 takes the value at 24 and applies that factor once,
        // because a breakpoint's value cannot serve as its own base.
        var baseLevel = GetLastEffectiveMultiplierLevel(p_level, p_station);

        var scaleFactor = scaleDict[baseLevel][p_statType];

        #region cache caclulations

        // first calc rate up to base level
        double baseValue = 0;

        // if cached, it will return base value price, if not, it come back as 0, and we calculate it 
        baseValue = GetCachedValue(p_tier, baseLevel, p_statType, p_station);
        if (baseValue == 0)
        {
            // Reading the cache here also creates empty tier and level entries when they are
            // missing.
            baseValue = GetCalculatedValue(p_tier, baseLevel + (p_level == baseLevel ? -1 : 0), p_statType, p_station);
        }

        var levelsFromScaling = p_level - baseLevel + (p_level == baseLevel ? 1 : 0);
        
        var value = baseValue * Mathf.Pow(scaleFactor, levelsFromScaling);

        // Adds 0.01 before rounding to a whole number; the rounded value is stored and later
        // scaled from.
        var finalValue = System.Math.Round(value + 0.01f);

        SetCachedValue(p_tier, p_level, p_statType, p_station, finalValue);

        #endregion

        return finalValue;
    }
    #endregion
    #region caching

    /// <summary>
    /// Returns the stored stat or 0. When the tier or level is missing, it adds an empty container
    /// for it.
    /// </summary>
    private static double GetCachedValue(int p_tier, int p_level, StatType p_statType, StationType p_station)
    {
        var cachingTypeDict = cachingDict[p_station];
        if (cachingTypeDict.ContainsKey(p_tier))
        {
            var tierDict = cachingTypeDict[p_tier];
            if (tierDict.ContainsKey(p_level))
            {
                var values = tierDict[p_level];

                return values[p_statType];
            }
            else
            {
                tierDict.Add(p_level, new ValueData<double>());
                return 0;
            }
        }
        else
        {
            cachingTypeDict.Add(p_tier, new Dictionary<int, ValueData<double>>());
            return 0;
        }
    }

    private static bool HasCachedValue(int p_tier, int p_level, StatType p_statType, StationType p_station)
    {
        var cachingTypeDict = cachingDict[p_station];

        if (!cachingTypeDict.ContainsKey(p_tier))
            return false;

        var tierDict = cachingTypeDict[p_tier];
        if (!tierDict.ContainsKey(p_level))
        {
            return false;
        }

        var values = tierDict[p_level];

        if (values[p_statType] == 0)
            return false;

        return true;
    }

    /// <summary>
    /// Creates any missing tier and level containers before writing the stat.
    /// </summary>
    private static void SetCachedValue(int p_tier, int p_level, StatType p_statType, StationType p_station, double p_setValue)
    {
        var cachingTypeDict = cachingDict[p_station];
        if (!cachingTypeDict.ContainsKey(p_tier))
        {
            cachingTypeDict.Add(p_tier, new Dictionary<int, ValueData<double>>());
        }

        var tierDict = cachingTypeDict[p_tier];
        if (!tierDict.ContainsKey(p_level))
        {
            tierDict.Add(p_level, new ValueData<double>());
        }
        tierDict[p_level][p_statType] = p_setValue;
    }

    #endregion
    /// <summary>
    /// Returns dictionary of seed values (item 1 for each tier)
    /// </summary>
    /// <param name="p_type"></param>
    /// <returns></returns>
    private static Dictionary<double, ValueData<double>> GetSeedDict(StationType p_type)
    {
        // Seed tables are keyed by double, so int tiers convert when looked up. Any other station
        // type gets null.
        switch (p_type)
        {
            case StationType.Cashier:
                return GameBalance.Instance.cashier_seeds;
            case StationType.Coffee:
                return GameBalance.Instance.coffee_seeds;
            case StationType.Collector:
                return GameBalance.Instance.collector_seeds;
        }

        return null;
    }

    private static List<int> GetMultiplierLevelList(StationType p_type)
    {
        switch (p_type)
        {
            case StationType.Cashier:
                return GameBalance.Instance.cashier_multiplier_levels;
            case StationType.Coffee:
                return GameBalance.Instance.coffee_multiplier_levels;
            case StationType.Collector:
                return GameBalance.Instance.collector_multiplier_levels;
        }

        return null;
    }

    /// <summary>
    /// The first call per type copies the scaling table's keys in enumeration order. Later calls
    /// return that same list, so callers must not modify it.
    /// </summary>
    private static List<int> GetMultiplierChangeLevelList(StationType p_type)
    {
        if (multiplierChangeLevelCacheDict.ContainsKey(p_type))
        {
            return multiplierChangeLevelCacheDict[p_type];
        }
        else
        {
            var dict = GetScalingDict(p_type);
            var list = dict.Keys.ToList();
            multiplierChangeLevelCacheDict.Add(p_type, list);

            return list;
        }
    }

    /// <summary>
    /// Returns dictionary of scalings for owned multipliers (item 2 for each tier), null if the station type is not valid
    /// </summary>
    /// <param name="p_type"></param>
    /// <returns></returns>
    private static Dictionary<int, ValueData<float>> GetScalingDict(StationType p_type)
    {
        switch (p_type)
        {
            case StationType.Cashier:
                return GameBalance.Instance.cashier_scaling;
            case StationType.Coffee:
                return GameBalance.Instance.coffee_scaling;
            case StationType.Collector:
                return GameBalance.Instance.collector_scaling;
        }

        return null;
    }
}
