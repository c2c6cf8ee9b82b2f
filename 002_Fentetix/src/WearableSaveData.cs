/*
 * Per-wearable saved blueprint count and level, kept as obscured ints.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class WearableSaveData
{
    public ObscuredInt blueprints;
    public ObscuredInt level;
}
