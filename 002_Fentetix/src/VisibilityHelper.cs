/*
 * Turns the listed Behaviours on or off and raises the matching UnityEvents when Unity reports
 * that a renderer on this GameObject became visible or invisible to any camera.
 */
using UnityEngine;
using UnityEngine.Events;
public class VisibilityHelper : MonoBehaviour
{
    public Behaviour[] targets;
    public UnityEvent[] OnVisibleEvents;
    public UnityEvent[] OnInvisibleEvents;

    void OnBecameVisible()
    {
        // Targets are toggled before the events run, so listeners already see them enabled.
        for (int i = 0; i < targets.Length; i++)
        {
            targets[i].enabled = true;
        }

        for (int i = 0; i < OnVisibleEvents.Length; i++)
        {
            OnVisibleEvents[i].Invoke();
        }
    }

    void OnBecameInvisible()
    {
        for (int i = 0; i < targets.Length; i++)
        {
            targets[i].enabled = false;
        }

        for (int i = 0; i < OnInvisibleEvents.Length; i++)
        {
            OnInvisibleEvents[i].Invoke();
        }
    }
}
