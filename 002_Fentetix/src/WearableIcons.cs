using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/SpriteDataMappings/WearableIcons", fileName = "WearableIcons")]
public class WearableIcons : SpriteDataMapping<WearableIcons>
{
    public WearableGameBalance WearableGBRef;
    /// <summary>
    /// Reloads the wearable list from the JSON files before listing names, so the sprite names
    /// always match what is on disk.
    /// </summary>
    protected override List<string> GetSpriteNames()
    {
        WearableGBRef.ReadObjectsFromFiles();

        List<string> WearableList = new List<string>();
        for (int i = 0; i < WearableGBRef.wearableData.Count; i++)
        {
            WearableList.Add(WearableGBRef.wearableData[i].name);
        }

        return WearableList;
    }

    protected override Sprite BackupFetch(string iconName)
    {
        // Looks only under the head slot path, whatever slot the wearable really uses.
        WearableResource wr = Resources.Load<WearableResource>(WearableManager.wearableResourcePaths[Slot.head] + iconName);


        if (wr != null)
        {
            // A resource with several definitions gives no single icon, so null is returned.
            if (wr.WearableDefnitions.Count > 1)
            {
                //For now, no way to know which asset to call - handling here to avoid messy refactors
                //We should break pieces down into character vs. hair images to know which to call
                return null;
            }

            if (wr.WearableDefnitions.Count == 1)
            {
                return wr.WearableDefnitions[0].sprite;
            }
        }

        return null;
    }
}
