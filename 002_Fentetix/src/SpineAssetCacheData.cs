/*
 * Shared asset holding the material and skeleton data asset used for Spine characters.
 */
using UnityEngine;
using Fentetix;
using Spine.Unity;


[CreateAssetMenu(menuName = "ScriptableObject/SpineAssetCacheData", fileName = "SpineAssetCacheData")]
public class SpineAssetCacheData : ScriptableSingleton<SpineAssetCacheData>
{
    public Material SpineCharacterMaterial;
    public SkeletonDataAsset skeletonDataAsset;
}
