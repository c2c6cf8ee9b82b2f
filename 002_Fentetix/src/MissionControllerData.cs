/*
 * Singleton asset holding one inspector setting, the mission count NumMissions.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/MissionControllerData", fileName = "MissionControllerData")]
public class MissionControllerData : Fentetix.ScriptableSingleton<MissionControllerData>
{
    public int NumMissions;
}
