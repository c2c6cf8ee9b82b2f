/*
 * Fires a single camera shake through EZCameraShake's CameraShaker using the parameters set in the
 * inspector. The shake runs on its own after DelaySeconds when the object starts, or on demand
 * through StartShake (at once) or StartShakeDelay (after DelaySeconds).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using EZCameraShake;

public class CameraShakeHelper : MonoBehaviour {

    public float Magnitude;
    public float Roughness;
    public float FadeInTime;
    public float FadeOutTime;
    public float DelaySeconds;
    public Vector3 PositionInfluence;
    public Vector3 RotationInfluence;
    public CameraShaker CameraShakerReference;
    public bool ShouldStartImmediately = true;

    private void Start() {
        // Falls back to the shared CameraShaker.Instance when no shaker is assigned. This happens
        // only in Start.
        if (CameraShakerReference == null) {
            CameraShakerReference = CameraShaker.Instance;
        }

        if (ShouldStartImmediately) {
            StartCoroutine(delayStart());
        }
    }

    private IEnumerator delayStart () {
        yield return new WaitForSeconds(DelaySeconds);
        CameraShakerReference.ShakeOnce(Magnitude, Roughness, FadeInTime, FadeOutTime, PositionInfluence, RotationInfluence);
    }

    public void StartShake() {
        CameraShakerReference.ShakeOnce(Magnitude, Roughness, FadeInTime, FadeOutTime, PositionInfluence, RotationInfluence);
    }

    /// <summary>
    /// Each call starts its own coroutine, so repeated calls queue up separate shakes.
    /// </summary>
    public void StartShakeDelay() {
        StartCoroutine(delayStart());
    }
}
