/*
 * Sends analytics events to the Amplitude SDK as one platform logger built on PlatformLoggerBase.
 * _Init starts the SDK only when the core data holds an Amplitude id. The SDK's logging flag,
 * which _Init sets, then gates both player-id setup and event logging.
 */
using System.Collections.Generic;
using Fentetix;

public class AmplitudeLogger : PlatformLoggerBase<AmplitudeLogger>
{
    protected override void _Init()
    {
        base._Init();
        m_platformType = AnalyticsPlatform.Amplitude;
        // An empty or missing id skips init, so logging is never set here and later calls in this
        // class do nothing.
        if (!string.IsNullOrEmpty(ScriptableSingleton<FentetixCoreData>.Instance.AmplitudeId))
        {
            Amplitude.Instance.logging = true;
            Amplitude.Instance.init(ScriptableSingleton<FentetixCoreData>.Instance.AmplitudeId);
        }
    }

    public override void SetupPlayerId(string pid)
    {
        if (Amplitude.Instance.logging)
        {
            if (!string.IsNullOrEmpty(pid))
            {
                Amplitude.Instance.setUserId(pid);
            }
        }
    }

    protected override void LogEvent(string eventName, Dictionary<string, object> paramDict = null)
    {
        if (AnalyticsData.LogWithAmplitude(eventName))
        {
            if (!Amplitude.Instance.logging) return;
            if (paramDict == null)
            {
                Amplitude.Instance.logEvent(eventName);
            }
            else
            {
                Amplitude.Instance.logEvent(eventName, paramDict);
            }
        }
    }
}
