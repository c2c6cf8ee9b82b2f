/*
 * Deactivates its GameObject after a given number of seconds, using a coroutine on this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoDisableHelper : MonoBehaviour {

    private IEnumerator delayDisable(float delay) {
        yield return new WaitForSeconds(delay);
        gameObject.SetActive(false);
    }

    public void DelayDisableGameObject(float delay) {
        StartCoroutine(delayDisable(delay));
    }
}
