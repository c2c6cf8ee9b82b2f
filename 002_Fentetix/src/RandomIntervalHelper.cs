/*
 * Fires UnityEvents once each, after a random delay drawn from the entry's MinMax range.
 * StartIntervals launches the flagged entries, FireInterval launches one entry by index, and
 * StopIntervals cancels all pending waits.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
public class RandomIntervalHelper : MonoBehaviour
{
    [System.Serializable]
    public struct IntervalEvent
    {
        public IntRange MinMax;
        public bool ShouldStartOnAwake;
        public UnityEvent OnIntervalTick;
    }
    public List<IntervalEvent> IntervalEvents = new List<IntervalEvent>();

    public void StartIntervals()
    {
        foreach (IntervalEvent iEvent in IntervalEvents)
        {
            // Only entries with ShouldStartOnAwake start here; the rest wait for FireInterval.
            if (iEvent.ShouldStartOnAwake)
            {
                StartCoroutine(rollMinMax(iEvent));
            }
        }
    }

    public void StopIntervals()
    {
        // Cancels every coroutine on this component, including ones started by FireInterval.
        StopAllCoroutines();
    }

    public void FireInterval(int indexToFire)
    {
        // An index outside the list throws ArgumentOutOfRangeException.
        StartCoroutine(rollMinMax(IntervalEvents[indexToFire]));
    }

    IEnumerator rollMinMax(IntervalEvent iEvent)
    {
        float seconds = Random.Range(iEvent.MinMax.Min, iEvent.MinMax.Max);
        yield return new WaitForSeconds(seconds);
        iEvent.OnIntervalTick.Invoke();
    }
}
