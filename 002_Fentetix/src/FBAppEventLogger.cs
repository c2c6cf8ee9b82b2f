/*
 * Forwards the game's analytics calls to the Facebook SDK. Constructing an instance subscribes it
 * to the Analytics events through the base class. LogEvent sends app-open and purchase events to
 * dedicated SDK calls, and gives every other event Facebook names for the event and its parameters
 * before _LogEvent logs it. The player id, user property, activation and generic event paths do
 * nothing until FB.IsInitialized is true.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
 
public class FBAppEventLogger : PlatformLoggerBase<FBAppEventLogger>
{
    public FBAppEventLogger()
    {
    }

    protected override void _Init()
    {
        base._Init();
        // Runs after base._Init, so the Analytics subscriptions are already in place when the
        // platform type is set.
        m_platformType = AnalyticsPlatform.Facebook;
    }

    public override void SetupPlayerId(string pid)
    {
        if (Facebook.Unity.FB.IsInitialized && !string.IsNullOrEmpty(pid))
        {
            Fentetix.Android.FBSetUserID(pid);
        }
    }

    protected override void UpdateUserProperty(string statName, string statValueString)
    {
        if (Facebook.Unity.FB.IsInitialized)
        {
            Fentetix.Android.FBUpdateUserProperties(statName, statValueString);
        }
    }

    protected override void LogEvent(string eventName, Dictionary<string, object> eventParams = null)
    {
        if (eventParams == null)
        {
            eventParams = new Dictionary<string, object>();
        }

        // App-open and purchase-success events skip the name and parameter mapping below. App-open
        // sends no parameters, and a purchase hands the caller's dictionary unchanged to
        // FacebookLogPurchase.
        if (eventName == AnalyticsEvent.AppOpen.ToString())
        {
            FacebookAppActivate();
            return;
        }
        else if (eventName == AnalyticsEvent.PurchaseSuccess.ToString())
        {
            FacebookLogPurchase(eventParams);
            return;
        }

        if (FacebookEventMapping.ContainsKey(eventName))
        {
            eventName = FacebookEventMapping[eventName];
        }

        // Rebuilds the parameters with Facebook keys and drops null or empty-text values. For
        // example, {"level": 3, "type": ""} becomes {"fb_level": 3}. Unmapped keys pass through
        // unchanged.
        if (eventParams.Count > 0)
        {
            Dictionary<string, object> _newEventParams = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kvp in eventParams)
            {
                string _newKey = kvp.Key;
                if (FacebookParameterMapping.ContainsKey(kvp.Key))
                {
                    _newKey = FacebookParameterMapping[kvp.Key];
                }
                if (kvp.Value != null && !string.IsNullOrEmpty(kvp.Value.ToString()))
                {
                    _newEventParams.Add(_newKey, kvp.Value);
                }
            }

            eventParams = _newEventParams;
        }

        _LogEvent(eventName, eventParams);
    }

    /// <summary>
    /// Only these three events are renamed; any other name reaches Facebook as it stands.
    /// </summary>
    static Dictionary<string, string> FacebookEventMapping = new Dictionary<string, string>
        {
            { AnalyticsEvent.AchievementUnlocked.ToString(), "fb_mobile_achievement_unlocked" },
            { AnalyticsEvent.PurchaseInit.ToString(), "fb_mobile_initiated_checkout" },
            { AnalyticsEvent.Rated.ToString(), "fb_mobile_rate" },
        };

    static Dictionary<string, string> FacebookParameterMapping = new Dictionary<string, string>
        {
            {"content"    ,"fb_content_id"},
            {"type"       ,"fb_content_type"},
            {"currency"   ,"fb_currency"},
            {"level"      ,"fb_level"},
        };

    static public void FacebookAppActivate()
    {
        if (!Application.isEditor && FB.IsInitialized)
        {
            FB.ActivateApp();
        }
    }

    static public void FacebookLogPurchase(Dictionary<string, object> eventParams)
    {
        // The amount and currency are read from the "value" and "currency" entries, and the amount
        // is narrowed to float. The same dictionary, still holding both entries, is also sent as
        // the purchase parameters.
        string currency = string.Empty;
        double value = 0;
        Utilities.TryGetValue(eventParams, "value", out value);
        Utilities.TryGetValue(eventParams, "currency", out currency);

        FB.LogPurchase((float)value, currency, eventParams);
    }

    static private void _LogEvent(string eventName, Dictionary<string, object> eventParam = null)    ///!< Pass eventName as string argument and EventParam(if any) to within these methods to respective platforms to log event
    {
        if (!FB.IsInitialized)
        {
            return;
        }

        // A "value" entry sets the event's amount. Without one the event counts as 1, so
        // {"fb_level": 3} is logged with value 1.
        double value;
        if (!Facebook.Unity.Utilities.TryGetValue(eventParam, "value", out value))
            value = 1;

        FB.LogAppEvent(eventName, (float)value, eventParam);
    }
}
