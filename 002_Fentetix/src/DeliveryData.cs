using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// One occupied delivery slot, holding a wearable upgrade or a chest; remaining and total seconds
/// start equal.
/// </summary>
public class DeliveryData
{
	public ObscuredString wearableName;
	public ObscuredInt remainingSeconds;
	public ObscuredInt totalSeconds;

	//chest properties for spanning the chest delivery screen
	public ObscuredBool isChest;
	public ChestSize chestSize;
}
