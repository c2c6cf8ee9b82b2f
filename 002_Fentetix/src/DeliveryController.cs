/*
 * Manages a fixed set of delivery slots stored in SaveData, where a null entry is an empty slot.
 * Setup methods fill the first empty slot with a wearable upgrade or chest countdown. Collecting
 * clears the slot and, for non-chest deliveries, raises the wearable's level by one. Init must run
 * to hook save validation, which resizes loaded slot arrays, and to start a timer that raises
 * OnDeliveryTick for UI listeners.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public static class DeliveryController
{

    public static readonly int DELIVERY_SLOTS = 4;
    public static event System.Action OnDeliveryTick;

    public static void Init()
    {
        // Removing before adding keeps repeated Init calls from attaching the handler twice.
        SaveSystem.OnLoadCompleted -= ValidateData;
        SaveSystem.OnLoadCompleted += ValidateData;
        TimerController.SubscribeToTimer("DeliveryUITick", 1.0f, DeliveryUITick, 1.0f, true);
    }

    private static void ValidateData()
    {
        // A saved array of another length is rebuilt at DELIVERY_SLOTS entries. With 6 saved, the
        // first 4 are kept; with 2 saved, both are kept and slots 2 and 3 start empty.
        if (SaveData.Instance.deliverySlots.Length != DELIVERY_SLOTS)
        {
            DeliveryData[] newDeliveries = new DeliveryData[DELIVERY_SLOTS];
            int len = System.Math.Min(SaveData.Instance.deliverySlots.Length, DELIVERY_SLOTS);
            for (int i = 0; i < len; i++)
            {
                newDeliveries[i] = SaveData.Instance.deliverySlots[i];
            }
            SaveData.Instance.deliverySlots = newDeliveries;
        }
    }

    static void DeliveryUITick()
    {
        if (OnDeliveryTick != null)
        {
            OnDeliveryTick();
        }
    }

	public static bool DeliveriesAvailableToCollect()
	{
		for (int i = 0; i < SaveData.Instance.deliverySlots.Length; i++)
		{
			// A delivery is ready once its remaining time is below one second, that is zero or
			// less.
			if (SaveData.Instance.deliverySlots[i] != null && SaveData.Instance.deliverySlots[i].remainingSeconds < 1)
			{
				return true;
			}
		}
		return false;
	}

    public static bool HasAvailableSlot()
    {
        return GetNextAvailableSlot() >= 0;
    }

    public static int GetNextAvailableSlot()
    {
        for (int i = 0; i < SaveData.Instance.deliverySlots.Length; i++)
        {
            if (SaveData.Instance.deliverySlots[i] == null)
            {
                return i;
            }
        }
        return -1;
    }

    public static int SetupDelivery(WearableData wData)
    {
        // Returns the filled slot index, or -1 when every slot is taken. Remaining and total time
        // both start at the wearable's current upgrade time.
        int index = GetNextAvailableSlot();
        if (index < 0)
        {
            //no empty slots, return early
            return index;
        }
        int secsRemaining = wData.GetCurrentUpgradeTime();
        SaveData.Instance.deliverySlots[index] = new DeliveryData {
            wearableName = wData.name,
            remainingSeconds = secsRemaining,
            totalSeconds = secsRemaining
        };
        return index;
    }

    public static int SetupChestDelivery (ChestSize cs){
        int index = GetNextAvailableSlot ();
        if (index < 0) {
            //no empty slots, return early
            return index;
        }

        ChestData chestData = ChestDefinitions.GetChest (cs);
        int secsRemaining = chestData.unlockTime;
        // Chest deliveries leave wearableName unset and are identified by isChest and chestSize.
        SaveData.Instance.deliverySlots[index] = new DeliveryData {
            isChest = true,
            chestSize = cs,
            remainingSeconds = secsRemaining,
            totalSeconds = secsRemaining
        };
        return index;
    }

	public static void CollectPackage(int index)
	{
		// This method does not compare remaining time before clearing the slot, and an index
		// outside the array throws.
		if (SaveData.Instance.deliverySlots[index] != null)
		{
            if  (!SaveData.Instance.deliverySlots[index].isChest) {
                string name = SaveData.Instance.deliverySlots[index].wearableName;
                // The new level is the current one plus one, and a save entry is created first
                // when the wearable has none.
                int currLevel = WearableManager.GetWearableLevel(name);
                if (!SaveData.Instance.wearableLevels.ContainsKey(name))
                {
                    SaveData.Instance.wearableLevels.Add(name, new WearableSaveData());
                }
                SaveData.Instance.wearableLevels[name].level = currLevel+1;
                SaveData.Instance.deliverySlots[index] = null;
                //Force refresh of vis with new modifiers when package is collected
                WearableManager.Instance.UpdateALLWearableCheckVisibleLists();
            }  else {
                SaveData.Instance.deliverySlots[index] = null;
            }

		}
	}

    public static bool IsPendingDelivery(string wearableName)
    {
        for (int i = 0; i < SaveData.Instance.deliverySlots.Length; i++)
        {
            // A slot matches when it is occupied and holds that wearable name.
            if (SaveData.Instance.deliverySlots[i] != null && SaveData.Instance.deliverySlots[i].wearableName == wearableName)
            {
                return true;
            }
        }
        return false;
    }

    public static int DeliverySlotIndexForItem(string wearableName)
    {
        for (int i = 0; i < SaveData.Instance.deliverySlots.Length; i++)
        {
            // Returns the lowest matching slot index, or -1 when none match.
            if (SaveData.Instance.deliverySlots[i] != null && SaveData.Instance.deliverySlots[i].wearableName == wearableName)
            {
                return i;
            }
        }
        return -1;
    }
}
