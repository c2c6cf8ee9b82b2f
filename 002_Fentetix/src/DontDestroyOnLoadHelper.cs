/*
 * Keeps its GameObject alive across scene loads, starting in Awake.
 */
using UnityEngine;

public class DontDestroyOnLoadHelper : MonoBehaviour {

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }
}
