using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every captain card, and the copies each rarity needs per level.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/CardGameBalance", fileName = "CardGameBalance")]
public class CardGameBalance : Fentetix.ScriptableSingleton<CardGameBalance>
{
    public List<CardData> CardData = new List<CardData>();

    /// <summary>
    /// Keyed by rarity name; entry i is the number of copies a card at level i spends to reach
    /// level i + 1. A level past the end of the list cannot be upgraded.
    /// </summary>
    public Dictionary<string, List<int>> LevelRequirements = new Dictionary<string, List<int>>();
}
