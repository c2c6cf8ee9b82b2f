/*
 * Invokes a UnityEvent once, Interval seconds after each call to TriggerAfterInterval.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
public class IntervalHelper : MonoBehaviour
{
    public UnityEvent TriggerEvent;
    public float Interval = 1f;

    public void TriggerAfterInterval()
    {
        // Each call starts its own coroutine, so overlapping calls each fire, and Interval is read
        // at call time.
        StartCoroutine(triggerEventAfterInterval(Interval));
    }

    IEnumerator triggerEventAfterInterval(float interval)
    {
        yield return new WaitForSeconds(interval);
        TriggerEvent.Invoke();
    }
}
