using System;
using UnityEngine;

/// <summary>
/// Small serializable value pairs used by balance data and inspectors.
/// </summary>
public static class Structs
{
	/// <summary>
	/// What an item costs and what it gives.
	/// </summary>
	[Serializable]
	public struct CostRewardStruct
	{
		public int costValue;
		public int rewardValue;
	}

	/// <summary>
	/// A GameObject with its weight in a weighted random pick.
	/// </summary>
	[Serializable]
	public struct WeightedGameObjectStruct
	{
		public int weight;
		public GameObject gameObject;
	}
}
