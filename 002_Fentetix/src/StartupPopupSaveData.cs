/*
 * Saved popup state: last shown time and show count, both starting at zero.
 */
using UnityEngine;

public class StartupPopupSaveData
{
    public long lastShownTime = 0;
    public int timesShown = 0;
}
