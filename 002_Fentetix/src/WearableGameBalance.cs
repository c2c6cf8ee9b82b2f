/*
 * Asset singleton holding the wearable list and moving it to and from per-wearable JSON files
 * through two inspector buttons. Export writes each entry under its slot folder with the name
 * property removed. Import rebuilds the list from every .json file in each listed folder and
 * restores the name from the file name. The name therefore lives only in the file name.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Fentetix;

[CreateAssetMenu(menuName = "ScriptableObject/WearableGameBalance", fileName = "WearableGameBalance")]
public class WearableGameBalance : ScriptableSingleton<WearableGameBalance>
{
    [GameBalanceAttribute("wearable_gamebalance")]
    public List<WearableData> wearableData;

    public string[] PathsToWearableData;

    public string WearableDataParentPath;

    [Sirenix.OdinInspector.Button("Import JSON Files")]
    void ImportJSONFiles()
    {
        ReadObjectsFromFiles();
    }


    [Sirenix.OdinInspector.Button("Export JSON Files")]
    void ExportJSONFiles()
    {
        WriteObjectsToFiles();
    }
    
    public void WriteObjectsToFiles()
    {

        foreach (WearableData wd in wearableData)
        {
            // For example, parent "Data", slot head, and name "cap" give Data/head/cap.json.
            string filePath = Path.Combine( WearableDataParentPath + "/" + wd.slot.ToString(), wd.name + ".json");

            string jsontext = JsonConvert.SerializeObject(wd, Formatting.Indented);

            JObject jObject = JObject.Parse(jsontext);

            jObject.Property("name").Remove();

            jsontext = jObject.ToString();

            File.WriteAllText(filePath, jsontext);
        }
    }

    public void ReadObjectsFromFiles()
    {
        // The list is cleared first, so entries with no file on disk are lost; a folder with no
        // .json files adds nothing.
        wearableData.Clear();

        for (int i = 0; i < PathsToWearableData.Length; i++)
        {
            string[] filePaths = Directory.GetFiles(PathsToWearableData[i], "*.json");

            string jsontext = string.Empty;
            if (filePaths != null && filePaths.Length > 0)
            {
                for (int j = 0; j < filePaths.Length; j++)
                {
                    jsontext = File.ReadAllText(filePaths[j]);
                    WearableData wd = JsonConvert.DeserializeObject<WearableData>(jsontext);
                    wd.name = Path.GetFileNameWithoutExtension((filePaths[j]));
                    wearableData.Add(wd);
                }
            }
        }
    }

}
