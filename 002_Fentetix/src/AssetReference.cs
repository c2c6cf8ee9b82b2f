/*
 * Editor-created asset listing asset packages; as a plain ScriptableObject, any number of these
 * can exist.
 */
using Fentetix;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

[CreateAssetMenu(menuName = "ScriptableObject/AssetReference")]
public class AssetReference : ScriptableObject
{
    public List<AssetPackage> AssetPackages = new List<AssetPackage>();
}
