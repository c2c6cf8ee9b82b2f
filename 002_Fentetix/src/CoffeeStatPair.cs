/*
 * Resolves the inherited statName to a Stat, then casts it to CoffeeStat.
 */
using Fentetix;
using System;
using UnityEngine.Purchasing;
using Sirenix.OdinInspector;

[Serializable]
public class CoffeeStatPair : DataStatPair
{
	public override Stat GetStat()
    {
        return (CoffeeStat)(Stat)statName;
	}
}
