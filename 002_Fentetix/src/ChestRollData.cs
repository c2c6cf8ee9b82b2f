/*
 * Defines one stack-rolling reward and its weighted variant. GetDrop rolls an amount and may split
 * it into portions. It adds the result into one of three dictionaries: blueprints by wearable
 * name, captain cards by card id, or other resources by type after stat-based boosts. The three
 * small bool methods feed Odin's ShowIf attributes, so the rarity, specific-name and split options
 * appear only for blueprints and captain cards.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using System;
using System.Linq;



[Serializable]
public class ChestRollDataWeighted : ChestRollData {
	/// <summary>
	/// Relative weight that ChestDropData uses when picking among its child drops; a higher value
	/// is picked more often.
	/// </summary>
	public float multiSelectWeight = 1.0f;
}

[Serializable]
public class ChestRollData
{
	public ResourceType resourceType;

	[ShowIf("ResourceTypeHasRarity", true)]
	[DisableIf("dropSpecificName")]
	public Rarity DropRarity;

	[HorizontalGroup("0")]
	public int stackMin;
	[HorizontalGroup("0")]
	public int stackMax;

	/// <summary>
	/// In the inspector, dropSpecificName and splitStacks disable each other, and dropSpecificName
	/// also disables DropRarity.
	/// </summary>
	[HorizontalGroup("1")]
	[ShowIf("CanDropSpecific", true)]
	[DisableIf("splitStacks")]
	public bool dropSpecificName;
	[HorizontalGroup("1")]
	[ShowIf("dropSpecificName", true)]
	public string specificDropName;

	[HorizontalGroup("2")]
	[ShowIf("CanSplitStacks", true)]
	[DisableIf("dropSpecificName")]
	public bool splitStacks;
	[HorizontalGroup("2")]
	[ShowIf("splitStacks", true)]
	public int stackSplits = 2;

	public virtual void GetDrop(Dictionary<ResourceType, int> resourceDict, Dictionary<string, int> blueprintDict, Dictionary<string, int> cardDict)
	{
		// Integer Random.Range excludes its upper bound, so the +1 makes stackMax reachable.
		int finalTotalAmount = UnityEngine.Random.Range(stackMin, stackMax + 1); 
		int remaining = finalTotalAmount;
		int splits = stackSplits;
		List<int> splitPortions = new List<int>();
		// Each pass carves a random piece of 1 to remaining-1 off the total, yielding at most
		// stackSplits portions that sum to it. For 10 with stackSplits 3, a piece of 4 leaves 6
		// and a piece of 5 leaves 1; the last 1 is then added, giving 4, 5, 1. Totals of 2 or less
		// stay whole.
		while (splitStacks && splits > 1 && remaining > 2)
		{
			int rand = UnityEngine.Random.Range(1, remaining);
			splitPortions.Add(rand);
			remaining -= rand;
			splits--;
		}
		splitPortions.Add(remaining);


		if (this.resourceType == ResourceType.blueprint)
		{
			// A named drop takes the whole amount and ignores the split portions.
			if (dropSpecificName && !string.IsNullOrEmpty(specificDropName))
			{
				int wearableBpCount = 0;
				blueprintDict.TryGetValue(specificDropName, out wearableBpCount);
				blueprintDict[specificDropName] = wearableBpCount + finalTotalAmount;
			}
			else
			{
				List<WearableData> allWearables = Fentetix.ScriptableSingleton<WearableGameBalance>.Instance.wearableData;
				List<WearableData> matchingWearables = allWearables.Where(wd => wd.rarity == DropRarity).ToList();
				// Each portion goes to a randomly chosen wearable of DropRarity. The same wearable
				// may be picked again, and its amounts add up. If no wearable has that rarity,
				// nothing is added.
				for (int i = 0; i < splitPortions.Count; i++)
				{
					if (matchingWearables.Count > 0)
					{
						string dropName = matchingWearables[UnityEngine.Random.Range(0, matchingWearables.Count)]
							.name;

						int wearableBpCount = 0;
						blueprintDict.TryGetValue(dropName, out wearableBpCount);
						blueprintDict[dropName] = wearableBpCount + splitPortions[i];
					}
				}
			}
		}
		else if (this.resourceType == ResourceType.captaincard)
		{
			if(dropSpecificName && !string.IsNullOrEmpty(specificDropName)) {
				int captainCardsCount = 0;
				cardDict.TryGetValue(specificDropName, out captainCardsCount);
				cardDict[specificDropName] = captainCardsCount + finalTotalAmount;
			} else {
				// Works the same as blueprints, but cards are keyed by id rather than by name.
				List<CardData> cards = Fentetix.ScriptableSingleton<CardGameBalance>.Instance.CardData;
				List<CardData> rarCards = cards.Where(cd => cd.rarity == DropRarity).ToList();
				for (int i = 0; i < splitPortions.Count; i++) {
					if( rarCards.Count > 0 ) {
						string cardSelectId = rarCards[UnityEngine.Random.Range(0, rarCards.Count)]
							.id;

						int captainCardsCount = 0;
						cardDict.TryGetValue(cardSelectId, out captainCardsCount);
						cardDict[cardSelectId] = captainCardsCount + splitPortions[i];
					}
				}
			}
		}
		else if (this.resourceType != ResourceType.none)
		{
			int amount = 0;
			resourceDict.TryGetValue(resourceType, out amount);
			// With 10, a booster of 2 and a multiplier stat of 0.5, the result is round(12 × 1.5)
			// = 18.
			int newPickupAmount = finalTotalAmount;
			// The booster is rounded to an int before it is added, and the multiplier applies to
			// the sum; split portions are not used for plain resources.
			float boosterAmount = GetBoosterForResource(resourceType);
			int itemBooster = Mathf.RoundToInt(boosterAmount);
			float materialBoost = 1.0f + StatController.GetStat(CoffeeStat.crafting_material_multiplier);
			int materialBoostAmount = Mathf.RoundToInt((newPickupAmount + itemBooster) * materialBoost);
			resourceDict[resourceType] = amount + materialBoostAmount;
		}
	}

	/// <summary>
	/// Only bow, briefcase, cape, jetpack and scarf have a chest boost stat; every other type gets
	/// 0.
	/// </summary>
	static float GetBoosterForResource(ResourceType rt)
	{
		float retBoost = 0.0f;
		switch (rt)
		{
			case ResourceType.bow:
				retBoost = StatController.GetStat(CoffeeStat.bow_chest_boost);
				break;
			case ResourceType.briefcase:
				retBoost = StatController.GetStat(CoffeeStat.briefcase_chest_boost);
				break;
			case ResourceType.cape:
				retBoost = StatController.GetStat(CoffeeStat.cape_chest_boost);
				break;
			case ResourceType.jetpack:
				retBoost = StatController.GetStat(CoffeeStat.jetpack_chest_boost);
				break;
			case ResourceType.scarf:
				retBoost = StatController.GetStat(CoffeeStat.scarf_chest_boost);
				break;
		}

		return retBoost;
	}

	public bool ResourceTypeHasRarity()
	{
		return resourceType == ResourceType.blueprint || resourceType == ResourceType.captaincard;
	}

	bool CanDropSpecific()
	{
		return resourceType == ResourceType.blueprint || resourceType == ResourceType.captaincard;
	}

	bool CanSplitStacks()
	{
		return resourceType == ResourceType.blueprint || resourceType == ResourceType.captaincard;
	}
}
