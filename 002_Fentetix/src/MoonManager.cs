using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// A cycle is three equal ticks; tick One grants a silver token.
/// </summary>
public static class MoonManager
{
    const int MOON_TICKS = 3;

    //Properties
    public static int MoonIntervalSize
    {
        get { return GameBalance.Instance.moon_tick_duration; }
    }

    public static int TotalMoonCycle
    {
        get { return MOON_TICKS * GameBalance.Instance.moon_tick_duration; }
    }

    //Events
    public static event System.Action OnMoonTickRefresh;

    //Main logic
    public static void HandleIdleTime(int seconds)
    {
        //Break early. Full moon happened during the idle time, so refresh all indexes
        if (seconds >= TotalMoonCycle)
        {
            for (int i = 0; i < MOON_TICKS; i++)
            {
                RefreshCrazeForMoonTick((MoonTickLocation)i);
            }
        }
        else
        {
            //Calculate how many ticks happened during the idle time accounting for start index in the middle of an interval
            int extraSeconds = seconds;
            int currSecondsIndex = (int)SaveData.Instance.MapMoonSecondsIndex;

            int currentMoonTickIndex = CurrentMoonInterval();
            currentMoonTickIndex += 1; //Move along to next tick
            // Runs at most four times; the break ends it at the first boundary not reached.
            for (int i = 0; i <= MOON_TICKS; i++)
            {
                // Boundary of the tick being waited for, counted in seconds from the start of the
                // cycle.
                int intervalEndSeconds = MoonIntervalSize * (currentMoonTickIndex);
                if (currentMoonTickIndex >= MOON_TICKS)
                {
                    currentMoonTickIndex = 0;
                    // Tick zero comes last, at the very end of the cycle.
                    intervalEndSeconds = TotalMoonCycle;
                }

                if (currSecondsIndex + extraSeconds >= intervalEndSeconds)
                {
                    RefreshCrazeForMoonTick((MoonTickLocation)currentMoonTickIndex);

                    // Example with tick 100 at index 50 and 200 idle seconds: tick One at 100 uses
                    // 50, tick Two at 200 uses 100, and the remaining 50 do not reach 300.
                    extraSeconds -= intervalEndSeconds - currSecondsIndex;
                    currSecondsIndex = (intervalEndSeconds == TotalMoonCycle) ? 0 : intervalEndSeconds;
                    currentMoonTickIndex++;
                }
                else
                {
                    break;
                }
            }
        }

        //Store current moon cycle position. Mod by total cycle to prevent index growth
        int newMoonSecondsIndex = ((int)SaveData.Instance.MapMoonSecondsIndex + seconds) % TotalMoonCycle;
        SaveData.Instance.MapMoonSecondsIndex = newMoonSecondsIndex;
    }

    static void RefreshCrazeForMoonTick(MoonTickLocation tickLocation)
    {
        if (tickLocation == MoonTickLocation.One)
        {
            CurrencyManager.Earn(ResourceType.silvermoontoken, 1, "moontick");
        }

        //Fire off event for anything that cares
        if (OnMoonTickRefresh != null)
        {
            OnMoonTickRefresh ();
        }
    }

    /// <summary>
    /// Returns number of seconds until crazes refresh at the provided moon tick
    /// </summary>
    /// <returns>The seconds until tick.</returns>
    /// <param name="desiredTick">Tick location.</param>
    public static int GetSecondsToCrazeAvailable(MoonTickLocation desiredTick)
    {


        MoonTickLocation nextTick = NextMoonInterval();
        if (nextTick == desiredTick)
        {
            return SecondsToNextMoonTick();
        }
        else
        {
            int startIndex = (int)nextTick;
            int targetIndex = (int)desiredTick;
            // Counts whole ticks from the next tick to the desired one, for example one tick from
            // One to Two.
            int intervalAway = 0;
            while (startIndex != targetIndex)
            {
                startIndex = MoonIntervalAfter(startIndex);
                intervalAway++;
            }
            int distanceToTick = MoonIntervalSize * intervalAway;
            return SecondsToNextMoonTick() + distanceToTick;
        }
    }

    public static int CurrentMoonInterval()
    {
        // Integer division picks the tick; any value past the last one wraps to zero.
        int currInterval = (int)SaveData.Instance.MapMoonSecondsIndex / MoonIntervalSize;
        if (currInterval >= MOON_TICKS)
        {
            //Adjust for when it rolls past the last interval
            currInterval = 0;
        }
        return System.Math.Max(0, currInterval);
    }

    public static MoonTickLocation NextMoonInterval()
    {
        return (MoonTickLocation)MoonIntervalAfter(CurrentMoonInterval());
    }

    private static MoonTickLocation MoonIntervalAfter(MoonTickLocation targetTick)
    {
        return (MoonTickLocation)MoonIntervalAfter((int)targetTick);
    }

    private static int MoonIntervalAfter(int targetInterval)
    {
        int nextInterval = targetInterval + 1;
        if (nextInterval >= MOON_TICKS)
        {
            nextInterval = 0;
        }
        return nextInterval;
    }

    /// <summary>
    /// Gets the seconds to next moon tick.
    /// </summary>
    /// <returns>The seconds to next moon tick.</returns>
    public static int SecondsToNextMoonTick()
    {
        int secondsIndexOfInterval;
        int nextMoonTickInt = (int)NextMoonInterval();
        if (nextMoonTickInt == 0) //Big tick is moonTick0, but is last for the cycle
        {
            // Tick zero is measured to the cycle end, not to second zero.
            secondsIndexOfInterval = TotalMoonCycle;
        }
        else
        {
            secondsIndexOfInterval = MoonIntervalSize * nextMoonTickInt;
        }
        return System.Math.Max(0, secondsIndexOfInterval - (int)SaveData.Instance.MapMoonSecondsIndex);
    }

    public static float PercentToNextMoonTick01()
    {
        // Progress through the current tick as a 0 to 1 value.
        return Mathf.Clamp01((float)(MoonIntervalSize - SecondsToNextMoonTick()) / (float)MoonIntervalSize);
    }
}
