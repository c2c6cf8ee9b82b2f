/*
 * Sends the game's analytics calls to Firebase Analytics. The base constructor subscribes an
 * instance to the Analytics events. LogEvent swaps known event and parameter names for Firebase
 * constants, then builds typed Parameter objects from the values. Player ids and user properties
 * go straight to Firebase, with empty player ids ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

 
public class FirebaseLogger : PlatformLoggerBase<FirebaseLogger>
{
    #region mappings

    /// <summary>
    /// Unlike the Facebook logger, app-open and purchase-success are handled here as ordinary
    /// mapped events. Unmapped names are sent unchanged.
    /// </summary>
    static Dictionary<string, string> FirebaseEventMapping = new Dictionary<string, string>
        {
            { AnalyticsEvent.AppOpen.ToString(), FirebaseAnalytics.EventAppOpen },
            { AnalyticsEvent.AchievementUnlocked.ToString(), FirebaseAnalytics.EventUnlockAchievement },
            { AnalyticsEvent.PurchaseInit.ToString(), FirebaseAnalytics.EventBeginCheckout },
            { AnalyticsEvent.PurchaseSuccess.ToString(), FirebaseAnalytics.EventEcommercePurchase },
            { AnalyticsEvent.ShareInit.ToString(), FirebaseAnalytics.EventShare },
        };

    /// <summary>
    /// A key missing from this table keeps its own name as the Firebase parameter name.
    /// </summary>
    static Dictionary<string, string> FirebaseParameterMapping = new Dictionary<string, string>
        {
            {"achievement_id", FirebaseAnalytics.ParameterAchievementId},
            {"value", FirebaseAnalytics.ParameterValue},
            {"currency", FirebaseAnalytics.ParameterCurrency},
            {"currency_name", FirebaseAnalytics.ParameterVirtualCurrencyName},
            {"transaction_id", FirebaseAnalytics.ParameterTransactionId},
            {"score", FirebaseAnalytics.ParameterScore},
            {"level", FirebaseAnalytics.ParameterLevel},
            {"content", FirebaseAnalytics.ParameterContent},
            {"type", FirebaseAnalytics.ParameterContentType},
        };

    #endregion

    public FirebaseLogger()
    {
    }

    //-------------------------------------------------------------------
    // Setup
    //-------------------------------------------------------------------

    protected override void _Init()
    {
        base._Init();
        m_platformType = AnalyticsPlatform.Firebase;
    }

    public override void SetupPlayerId(string pid)      ///!< Passes a non-empty player id to Firebase as the user id.
    {
        if (!string.IsNullOrEmpty(pid))
        {
            FirebaseAnalytics.SetUserId(pid);
        }
    }

    /// <summary>
    /// The stat name from the Analytics event becomes the Firebase user property name, and the
    /// value is forwarded as given.
    /// </summary>
    protected override void UpdateUserProperty(string statName, string statValue)
    {
        FirebaseAnalytics.SetUserProperty(statName, statValue);
    }

    //-------------------------------------------------------------------
    // Log an Event
    //-------------------------------------------------------------------
    protected override void LogEvent(string eventName, Dictionary<string, object> paramDict)        ///!< Maps event and parameter names to Firebase names and logs the event with Firebase.
    {
        // The name is mapped before the null check, so even a parameterless call reports the
        // Firebase name.
        if (FirebaseEventMapping.ContainsKey(eventName))
        {
            eventName = FirebaseEventMapping[eventName];
        }

        if (paramDict == null)
        {
            FirebaseAnalytics.LogEvent(eventName);
            return;
        }

        List<Parameter> parameters = new List<Parameter>();
        foreach (KeyValuePair<string, object> kvp in paramDict)
        {
            string _newKey = kvp.Key;
            if (FirebaseParameterMapping.ContainsKey(kvp.Key))
            {
                _newKey = FirebaseParameterMapping[kvp.Key];
            }
            // Null values and values whose text is empty are skipped. A value whose text parses as
            // a double under the current culture becomes a numeric parameter, otherwise a string
            // one: 3 and "4.99" give 3.0 and 4.99, while "gold" stays a string.
            if (kvp.Value != null && !string.IsNullOrEmpty(kvp.Value.ToString()))
            {
                double _doubVal = 0;
                if (double.TryParse(kvp.Value.ToString(), out _doubVal))
                {
                    parameters.Add(new Parameter(_newKey, _doubVal));
                }
                else
                {
                    parameters.Add(new Parameter(_newKey, kvp.Value.ToString()));
                }
            }
        }

        FirebaseAnalytics.LogEvent(eventName, parameters.ToArray());
    }

}
