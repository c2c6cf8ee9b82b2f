/*
 * Destroys its GameObject destroyTime seconds after each time it is enabled.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour {

    public float destroyTime = 1f;

    void OnEnable() {
        Invoke("InvokeDestroy", destroyTime);
    }

    void InvokeDestroy() {
        Destroy(transform.gameObject);
    }
}
