/*
 * Asset listing the default head and hair wearable resources, exposed through the
 * ScriptableSingleton base; the nested map type pairs an asset path with resources.
 */
using System.Collections.Generic;
using Fentetix;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/WearableDefaults", fileName = "WearableDefaultsScriptableObject")]
public class WearableDefaultsScriptableObject : ScriptableSingleton<WearableDefaultsScriptableObject>
{
	public List<WearableResource> DefaultHeadResources;
	public List<WearableResource> DefaultHairResources;

	public class WearableResourceMap
	{
		public string PathToAssets;
		public List<WearableResource> WearableResources;
	}
}
