/*
 * Editor-created asset that stores the ability banner prefab, read through the shared
 * ScriptableSingleton accessor.
 */
using UnityEngine;
using Fentetix;



[CreateAssetMenu(menuName = "ScriptableObject/AbilityManagerData", fileName = "AbilityManagerData")]
public class AbilityManagerData : ScriptableSingleton<AbilityManagerData>
{
	public GameObject AbilityBannerPrefab;

}
