/*
 * Builds the game's local push notifications from saved progress. Pending events become holders,
 * each with a localized description key and a delay in seconds: craze availability, the moon drip
 * refill, filled delivery slots and stations that are unlocking. The holders are sorted by delay
 * and then scheduled so that no two fire closer than incrementorTime apart, and none fires sooner
 * than half that. Every notification uses the same title key from NotificationControllerData.
 */
using Fentetix;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CoffeeNotificationController : NotificationController
{
    /// <summary>
    /// Minimum gap in seconds between scheduled notifications; half of it is also the earliest
    /// delay any notification can get.
    /// </summary>
    private int incrementorTime = 600;


    public static CoffeeNotificationController Instance
    {
        get
        {
            // Replaces whatever the shared field holds, including null or another
            // NotificationController subtype, so the cast on return yields a
            // CoffeeNotificationController.
            if (!(_instance is CoffeeNotificationController)) /*note _instance is from notification controller*/
            {
                _instance = new CoffeeNotificationController();
            }
            return _instance as CoffeeNotificationController;
        }
    }


    public override void PublishLocalNotifications()
    {

        base.PublishLocalNotifications();
        int index;
        string key;

        List<NotificationHolder> notificationEvents = new List<NotificationHolder>();

        if (RecordsController.GetRecordInt(CoffeeRecord.CrazeEventsPlayed) > 0)
        {
            // Unity's integer Random.Range excludes its upper bound, so index is 1 here and the
            // key becomes "PUSH/CRAZE1"; the same applies to the other keys below.
            index = UnityEngine.Random.Range(1, 2);
            key = "PUSH/CRAZE" + index ;
            notificationEvents.Add(new NotificationHolder() { TitleKey = ScriptableSingleton<NotificationControllerData>.Instance.TitleKey, DescKey = key, TimeToFire = MoonManager.GetSecondsToCrazeAvailable(MoonTickLocation.One) + 15 });
        }

        if (RecordsController.GetRecordInt(CoffeeRecord.MoonDripsCollected) > 0)
        {
            index = UnityEngine.Random.Range(1, 2);
            key = "PUSH/DRIP" + index;
            // Delay is the time left until the drip timer reaches its maximum, truncated to whole
            // seconds.
            notificationEvents.Add(new NotificationHolder() { TitleKey = ScriptableSingleton<NotificationControllerData>.Instance.TitleKey, DescKey = key, TimeToFire = (int)(GameBalance.Instance.moon_gem_drip_timer_max - SaveData.Instance.MoonGemDripSeconds) });
        }


        index = UnityEngine.Random.Range(1, 2);
        key = "PUSH/CRAFT" + index;


        // Only occupied slots add a notification, each firing when its delivery's remaining
        // seconds run out; all of them share one craft key.
        for (int i = 0; i < SaveData.Instance.deliverySlots.Length; i++)
        {
            if (SaveData.Instance.deliverySlots[i] != null)
            {
                DeliveryData item = SaveData.Instance.deliverySlots[i];
                notificationEvents.Add(new NotificationHolder() { TitleKey = ScriptableSingleton<NotificationControllerData>.Instance.TitleKey, DescKey = key, TimeToFire = (int)item.remainingSeconds });
            }
        }

        index = UnityEngine.Random.Range(1, 2);
        key = "PUSH/COUNTER" + index;
        for (int i = 0; i < SaveData.CurrentShop.stations.Count; i++)
        {
            if (SaveData.CurrentShop.stations[i].isUnlocking)
            {
                notificationEvents.Add(new NotificationHolder() { TitleKey = ScriptableSingleton<NotificationControllerData>.Instance.TitleKey, DescKey = key, TimeToFire = (int)SaveData.CurrentShop.stations[i].unlockSecondsRemaining });
            }
        }


        // Sorted ascending by delay so the spacing pass below pushes later events back rather than
        // earlier ones.
        notificationEvents.Sort(delegate (NotificationHolder x, NotificationHolder y)
        {
            return x.TimeToFire.CompareTo(y.TimeToFire);
        });


        int runningSeconds = incrementorTime / 2;
      
        // Each notification fires at the later of its own delay and runningSeconds, which then
        // advances by incrementorTime. Example with delays 100, 400 and 5000: they fire at 300,
        // 900 and 5000, and runningSeconds ends at 5600.
        foreach (NotificationHolder noti in notificationEvents)
        {
            if (noti.TimeToFire > runningSeconds)
                runningSeconds = noti.TimeToFire;

            ScheduleNotificationKeys(ScriptableSingleton<NotificationControllerData>.Instance.TitleKey, noti.DescKey, runningSeconds);
            runningSeconds += incrementorTime;

        }

    }

}
