/*
 * Destroys its GameObject once its AudioSource stops playing, checking every frame from a
 * coroutine started in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyAudioOnFinish : MonoBehaviour {

    public AudioSource audioSource;

    private void Start() {
        CheckForAudioSource();
        StartCoroutine(CheckForEnd());
    }

    IEnumerator CheckForEnd() {
        bool isPlaying = true;
        while(isPlaying) {
            CheckForAudioSource();
            // While no AudioSource is found, the loop keeps running and looks for one again each
            // frame, so the object stays until one exists and has stopped.
            if (null != audioSource && !audioSource.isPlaying) {
                isPlaying = false;
            }
            yield return null;
        }
        Destroy(gameObject);
    }

    void CheckForAudioSource() {
        if (null == audioSource) {
            audioSource = GetComponent<AudioSource>();
        }
    }
}
