using UnityEngine;

/// <summary>
/// Art of one captain card, loaded on demand from Resources at CardData.RESOURCE_PATH + card id.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/CardResources")]
public class CardResources : ScriptableObject
{
    public Sprite thumbnailSprite;
}
