using System;

/// <summary>
/// Saved progress of one captain card, kept in SaveData.cardSaveData under the card id. A card at
/// level 1 with no copies is not owned yet.
/// </summary>
[Serializable]
public class CardSaveData
{
    public string id;
    public int level = 1;
    public int count;
}
