/*
 * Shared settings asset, reached through the ScriptableSingleton Instance accessor like the other
 * settings assets, holding three separate default outfit lists: one for captains, one for
 * employees and one for customers.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentetix;


[CreateAssetMenu(menuName = "ScriptableObject/CharacterManagerData", fileName = "CharacterManagerData")]
public class CharacterManagerData : ScriptableSingleton<CharacterManagerData>
{
    public List<OutfitParameter> CaptainDefaultOutfits = new List<OutfitParameter>();
    public List<OutfitParameter> EmployeeDefaultOutfits = new List<OutfitParameter>();
    public List<OutfitParameter> CustomerDefaultOutfits = new List<OutfitParameter>();
}
