/*
 * Singleton asset of notification settings: push and local toggles, a title key, the local
 * notifications to publish and their default colour.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/NotificationControllerData", fileName = "NotificationControllerData")]
public class NotificationControllerData : Fentetix.ScriptableSingleton<NotificationControllerData>
{
    public bool EnablePushNotifications;
    public bool EnableLocalNotifications;
    public string TitleKey;
    public List<NotificationData> LocalNotificationsToPublish;
    public Color defaultColorNotification;
}
