/*
 * Serializable local notification entry holding a body localisation key and a delay in seconds.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using Firebase.Messaging;
using Area730.Notifications;

[System.Serializable]
public class NotificationData
{
	public string DescriptionKey;
	public int DelaySeconds;
}
