/*
 * Asset holding groups of wearable resources; the serializable struct lets the inspector edit each
 * group's nested list.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(menuName = "ScriptableObject/OutfitParameter")]
public class OutfitParameter : ScriptableObject
{
    [System.Serializable]
    public struct WearableCollection
    {
        public List<WearableResource> WearableResources;
    }

    public List<WearableCollection> WearableCollections = new List<WearableCollection>();
}
