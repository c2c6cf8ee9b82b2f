/*
 * Represents one entry of a chest's drop table. GetDrops may first gate itself on a random roll.
 * It then either makes childSelectCount weighted picks among childDrops (WeightedSelect) or runs
 * its single rollData. Each of these adds its rewards into the caller's three dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using System;



[Serializable]
public class ChestDropData
{
	public enum DropStyle
	{
		SingleDrop,
		WeightedSelect,
	}

	public bool hideInUI;

	[EnumToggleButtons]
	public DropStyle dropStyle;

	/////// Shared
	[Space(5)]
	[HorizontalGroup("1")]
	public bool useRollChance;
	[Space(5)]
	[ShowIf("useRollChance", true)]
	[HorizontalGroup("1")]
	public float rollChance = 0.5f;
	/////// Shared

	[Space(5)]
	[ShowIf("dropStyle", DropStyle.SingleDrop)]
	[EnableIf("dropStyle", DropStyle.SingleDrop)]
	public ChestRollData rollData;

	///////
	[Space(5)]
	[ShowIf("dropStyle", DropStyle.WeightedSelect)]
	public int childSelectCount;
	[ShowIf("dropStyle", DropStyle.WeightedSelect)]
	[ListDrawerSettings(ShowIndexLabels = true, ListElementLabelName = "resourceType")]
	public List<ChestRollDataWeighted> childDrops;
	///////

	public void GetDrops(Dictionary<ResourceType, int> resourceDict, Dictionary<string, int> blueprintDict, Dictionary<string, int> cardDict)
	{
		// A null dictionary is swapped for a fresh local one so the rolls below can write to it;
		// those writes are not seen by the caller.
		if (resourceDict == null)
		{
			resourceDict = new Dictionary<ResourceType, int>();
		}
		if (blueprintDict == null)
		{
			blueprintDict = new Dictionary<string, int>();
		}
		if (cardDict == null)
		{
			cardDict = new Dictionary<string, int>();
		}

		if (useRollChance)
		{
			float roll = UnityEngine.Random.value;
			// Passes only when the roll is below rollChance, so 0.5 passes about half the time and
			// 0 never passes.
			if (roll >= rollChance)
			{
				return;
			}
		}

		if (dropStyle == DropStyle.WeightedSelect && childDrops != null && childDrops.Count > 0)
		{
			float totalWeight = 0.0f;
			for( int i = 0; i < childDrops.Count; i++ )
			{
				totalWeight += childDrops[i].multiSelectWeight;
			}

			// Each pick is independent, so one child can be chosen more than once. With weights 1
			// and 3 the total is 4: a rand of 2.5 fails the first check (1) and passes the second
			// (4), picking index 1.
			for (int i = childSelectCount; i > 0; i--)
			{
				float rand = UnityEngine.Random.Range(0.0f, totalWeight);
				float checkVal = 0.0f; 
				int selectIndex = -1;
				for (int j = 0; j < childDrops.Count; j++)
				{
					checkVal += childDrops[j].multiSelectWeight;
					if (rand <= checkVal)
					{
						selectIndex = j;
						break;
					}
				}
				// Falls back to the last child if no running sum reached rand.
				if (selectIndex == -1)
					selectIndex = childDrops.Count - 1;

				selectIndex = Math.Max(0, Math.Min(childDrops.Count - 1, selectIndex));

				childDrops[selectIndex].GetDrop(resourceDict, blueprintDict, cardDict);
			}

		}
		else if (rollData != null)
		{
			// Also reached for WeightedSelect when childDrops is null or empty.
			rollData.GetDrop(resourceDict, blueprintDict, cardDict);
		}

	}
}
