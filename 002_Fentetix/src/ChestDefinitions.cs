/*
 * Finds the ChestData for a chest size by scanning ChestDefinitionData's list in order; the first
 * entry with that size wins, and null is returned when none matches.
 */
using UnityEngine;


public class ChestDefinitions
{
    public static ChestData GetChest(ChestSize chestSize)
    {
        foreach (ChestData itemDef in ChestDefinitionData.Instance.ChestDataList)
        {
            if (itemDef.chestSize == chestSize)
            {
                return itemDef;
            }
        }

        return null;
    }

    static void _Validation()
    {
        foreach (ChestSize chestSize in System.Enum.GetValues(typeof(ChestSize)))
        {
            if (chestSize == ChestSize.None)
                continue;

            var data = ChestDefinitions.GetChest(chestSize);
            if (data == null)
            {
            }
        }
    }
}
