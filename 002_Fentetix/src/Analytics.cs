/*
 * Routes game analytics events to subscribers of static events, setting up three platform loggers
 * lazily on the first LogEvent. LogEvent fills in missing default parameters from records and adds
 * last-event context to purchase conversions. It then queues the subscriber call onto the Unity
 * main thread. Afterwards it stores the event name as the latest event, and as the latest key
 * event when the event is flagged as one. LogPFError and the string overload build parameter
 * dictionaries and pass them through LogEvent.
 */
using System;
using System.Collections.Generic;
using Fentetix;
using PlayFab;

public static class Analytics
{
    /// <summary>
    /// Checked only by LogEvent; Init itself ignores it, so calling Init directly again re-runs the
    /// logger setup.
    /// </summary>
    private static bool s_init;
    public static event Action<string, Dictionary<string, object>> OnLogCall;
    public static event Action<string, string> OnUserPropertyChangeCall;
    public static event Action<string> OnPlayfabIDSet;
    
    public static void Init()
    {
        s_init = true;

        PlatformLoggerBase<AmplitudeLogger>.Init();
        PlatformLoggerBase<FBAppEventLogger>.Init();
        PlatformLoggerBase<FirebaseLogger>.Init();
    }

    public static void PlayFabIDSet(string pid)
    {
        if (OnPlayfabIDSet != null && !string.IsNullOrEmpty(pid))
        {
            OnPlayfabIDSet(pid);
        }
    }

    public static void LogEvent(AnalyticsEvent eventType, Dictionary<string, object> paramDict = null)
    {
        if (!s_init)
        {
            Init();
        }
        
        // Defaults are added only when the caller passed a dictionary, so a PurchaseConversion
        // logged with null gets the last-event params below but no defaults.
        InitDefaultParams(paramDict);
        
        var eventName = eventType.ToString();
        if (eventType == AnalyticsEvent.PurchaseConversion) // set purchase conversion specific params.
        {
            if (paramDict == null)
                paramDict = new Dictionary<string, object>();

            if (!string.IsNullOrEmpty(LastKeyEventLogged))
                paramDict["LastKeyEventLogged"] = LastKeyEventLogged;

            if (!string.IsNullOrEmpty(LastEventLogged))
                paramDict["LastEventLogged"] = LastEventLogged;
        }

        // Subscribers run from the main-thread queue, not inline, so they may run after LogEvent
        // returns.
        WrapLogCall(() =>
        {
            if (OnLogCall != null)
            {
                OnLogCall(eventName, paramDict);
            }
        });

        // Updated after the event is queued, so a PurchaseConversion reports the events logged
        // before it, not itself.
        LastEventLogged = eventName;
        if (eventType.IsKeyEvent())
        {
            LastKeyEventLogged = eventName;
        }
    }

    public static void UpdateUserProperty(string p_statName, string p_statValue)
    {
        if (OnUserPropertyChangeCall != null)
        {
            OnUserPropertyChangeCall(p_statName, p_statValue);
        }
    }

    public static void LogEvent(AnalyticsEvent eventType, string contentID)
    {
        LogEvent(eventType, new Dictionary<string, object>()
            {
                {"content", contentID}
            }
        );
    }

    public static void LogPFError(string origin, PlayFabError pfError,
        Dictionary<string, object> paramDict = null)
    {
        if (paramDict == null)
        {
            paramDict = new Dictionary<string, object>();
        }

        // Add throws if the caller's dictionary already holds any of these five keys.
        paramDict.Add("content", pfError.Error.ToString());
        paramDict.Add("type", origin);
        paramDict.Add("message", pfError.ErrorMessage);
        paramDict.Add("http_code", pfError.HttpCode.ToString());
        paramDict.Add("http_status", pfError.HttpStatus);

        LogEvent(AnalyticsEvent.PFError, paramDict);
    }

    private static void InitDefaultParams(Dictionary<string, object> p_params)
    {
        if (p_params == null) return;
        
        var pList = AnalyticsData.Instance.defaultParams;
        if (pList !=null && pList.Count > 0)
        {
            foreach (var d in pList)
            {
                // Keys the caller already set take precedence over the configured defaults.
                if (!p_params.ContainsKey(d.paramName))
                {
                    p_params.Add(d.paramName, RecordsController.GetRecord(d.paramRecord.GetRecord()));
                }
            }
        }
    }

    static string LastEventLogged = string.Empty;
    static string LastKeyEventLogged= string.Empty;
    
    static void WrapLogCall(Action method)
    {
        try
        {
            UnityMainThreadDispatcher.Instance().Enqueue(method);
        }
        catch (Exception)
        {
        }
    }
}
