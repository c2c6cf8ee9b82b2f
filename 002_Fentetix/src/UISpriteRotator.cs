/*
 * Spins the object about its z axis by rateOfRotation degrees per second.
 */
using UnityEngine;

public class UISpriteRotator : MonoBehaviour {
    [SerializeField] private float rateOfRotation;

    private void Update() {
        transform.Rotate(0.0f, 0.0f, rateOfRotation * Time.deltaTime);
    }
}
