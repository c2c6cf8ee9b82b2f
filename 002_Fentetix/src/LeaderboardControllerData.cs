/*
 * Lists the game's leaderboards as inspector data, each pairing a display name and a localisation
 * key with Google Play and Apple ids and the RecordHolder fields to use.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/LeaderboardControllerData", fileName = "LeaderboardControllerData")]
public class LeaderboardControllerData : Fentetix.ScriptableSingleton<LeaderboardControllerData>
{
    public List<LeaderboardData> LeaderboardData;
}

[System.Serializable]
public class LeaderboardData
{
    public string LeaderboardName;
    public string LeaderboardNameKey;
    public string GooglePlayLeaderboardID;
    public string AppleLeaderboardID;
    public RecordHolder RecordToUse;
    public RecordHolder ContextRecordToUse;
}
