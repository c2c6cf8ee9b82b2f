/*
 * Passes Unity lifecycle callbacks (Awake, Start, OnEnable, OnDisable) on to UnityEvents set in
 * the inspector. It also offers a generic event that can be fired at once or after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GenericHelper : MonoBehaviour {

    public UnityEvent OnAwakeCallback;
    public UnityEvent OnStartCallback;
    public UnityEvent OnEnabledCallback;
    public UnityEvent OnGenericEventCallback;
    public UnityEvent OnDisabledCallback;
    
    private bool HasStarted;

    private void Awake() {
        OnAwakeCallback.Invoke();
    }

    private void Start() {
        OnStartCallback.Invoke();
    }

    private void OnEnable() {
        OnEnabledCallback.Invoke();
    }

    private void OnDisable() {
        OnDisabledCallback.Invoke();
    }

    public void OnGenericEvent() {
        OnGenericEventCallback.Invoke();
    }

    public void OnDelayGenericEvent(float secondsToWait) {
        // The delay runs as a coroutine on this component, so deactivating the GameObject cancels
        // a pending event.
        StartCoroutine(onDelayGenericEvent(secondsToWait));
    }

    IEnumerator onDelayGenericEvent(float secondsToWait) {
        yield return new WaitForSeconds(secondsToWait);
        OnGenericEventCallback.Invoke();
    }
}
