using System;
using UnityEngine;

namespace Fentetix
{
	/// <summary>
	/// Names the asset type a DelayedAsset field (or list of them) is meant to hold.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class DelayedAssetTypeAttribute : PropertyAttribute
	{
		public readonly Type AssetType;

		public DelayedAssetTypeAttribute(Type assetType)
		{
			AssetType = assetType;
		}
	}
}
