using System;
using System.Collections.Generic;

/// <summary>
/// One captain ability. Its ability_duration and ability_cooldown pairs set the timers; every other
/// pair is a stat modifier while the ability is active.
/// </summary>
[Serializable]
public class AbilityData
{
    public AbilityEnum AbilityEnum;
    public bool IsPassiveAbility;
    public List<CoffeeStatPair> StatPairs = new List<CoffeeStatPair>();
}
