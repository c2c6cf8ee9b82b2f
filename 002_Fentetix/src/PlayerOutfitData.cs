/*
 * Maps each outfit slot to an equipped wearable name; both constructors fill only the head, torso,
 * leg and foot slots.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;



[System.Serializable]
public class PlayerOutfitData
{
    public Dictionary<Slot, string> equippedWearables;

    public PlayerOutfitData()
    {
        equippedWearables = new Dictionary<Slot, string>();

        var slots = new List<Slot>()
        {
            Slot.head,
            Slot.torso,
            Slot.leg,
            Slot.foot
        };

        foreach (var slot in slots)
        {
            // Every slot starts as an empty string rather than missing, so lookups by these four
            // slots succeed.
            equippedWearables[slot] = string.Empty;
        }
    }

    public PlayerOutfitData(PlayerOutfitData pData)
    {
        equippedWearables = new Dictionary<Slot, string>();

        var slots = new List<Slot>()
        {
            Slot.head,
            Slot.torso,
            Slot.leg,
            Slot.foot
        };

        foreach (var slot in slots)
        {
            // Copies into a new dictionary, so later changes to either object do not affect the
            // other. The source must contain all four slots, or the indexer throws.
            equippedWearables[slot] = pData.equippedWearables[slot];
        }
    }
}
