/*
 * Shared settings asset holding the character view and captain view prefabs.
 */
using UnityEngine;
using Fentetix;


[CreateAssetMenu(menuName = "ScriptableObject/PoolResources")]
public class PoolResources : ScriptableSingleton<PoolResources>
{
    public GameObject CharacterViewGO;
    public GameObject CaptainViewGO;
}
