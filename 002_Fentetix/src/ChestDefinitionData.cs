/*
 * A scriptable asset, reached as a singleton, that holds the list of ChestData; the Odin inspector
 * shows index labels and names each entry by its chestSize.
 */
using Fentetix;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/ChestDefinitionData")]
public class ChestDefinitionData : ScriptableSingleton<ChestDefinitionData>
{
    [GameBalance("chest_data_rev2")]
    [ListDrawerSettings(ShowIndexLabels = true, ListElementLabelName = "chestSize")]
    public List<ChestData> ChestDataList;
}
