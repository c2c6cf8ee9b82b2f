/*
 * Collector-type station model whose travel time per station follows the shop's cashier level.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using System;
using UnityEngine;

[Serializable]
public class ConveyorData : BaseModel
{
    public ConveyorData()
    {
        stationType = StationType.Collector;
    }

    [JsonIgnore]
    public float timeBetweenStations
    {
        get
        {
            float baseSeconds = 1f;
            float speedLevel = ValueConstants.GetMoveSpeed(SaveData.CurrentShop.cashierLevel, StationType.Collector); //hacky
            // Speed is floored at 0.25, so the delay is at most 4 seconds; a speed of 2 gives 0.5
            // seconds.
            return baseSeconds / Mathf.Max(0.25f, speedLevel);
        }
    }
}
