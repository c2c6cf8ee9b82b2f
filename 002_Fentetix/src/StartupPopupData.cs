/*
 * Serializable popup settings: name, interval in seconds, allowed shows (default one), and a
 * record name and value.
 */
using UnityEngine;

[System.Serializable]
public class StartupPopupData
{
    public string popupName;
    public long showInterval; //in whole seconds

    public int numberOfShows = 1;

    public string recordDependency;
    public double recordValue;

    public StartupPopupData()
    {

    }
}
