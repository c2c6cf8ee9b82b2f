/*
 * Holds analytics settings edited in the inspector as a singleton asset: a list of default
 * parameters, each a name paired with a RecordHolder, and a list of event names that are sent to
 * Amplitude.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/AnalyticsData")]
public class AnalyticsData : Fentetix.ScriptableSingleton<AnalyticsData>
{
    [InfoBox("Mappings to define default parameters to add to every logged event", InfoMessageType.Info)]
    public List<AnalyticsDefaultParams> defaultParams = new List<AnalyticsDefaultParams>();
    [InfoBox("Mappings to allow certain events to only log on specific Analytics platforms", InfoMessageType.Info)]
    public List<string> AmplitudeEvents = new List<string>();

    protected override void OnInit()
    {
        base.OnInit();
    }

    /// <summary>
    /// This is an exact, case-sensitive match against AmplitudeEvents, so any name not in the list
    /// returns false, including when the list is empty.
    /// </summary>
    public static bool LogWithAmplitude(string eventName)
    {
        return Instance.AmplitudeEvents.Contains(eventName);
    }

    [Serializable]
    public class AnalyticsDefaultParams
    {
        public string paramName;
        public RecordHolder paramRecord;
    }
}
