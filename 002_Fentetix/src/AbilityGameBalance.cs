/*
 * Asset listing each captain ability's data; it can be created from the Unity asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/AbilityGameBalance", fileName = "AbilityGameBalance")]
public class AbilityGameBalance : Fentetix.ScriptableSingleton<AbilityGameBalance>
{
    public List<AbilityData> abilityData = new List<AbilityData>();
}
