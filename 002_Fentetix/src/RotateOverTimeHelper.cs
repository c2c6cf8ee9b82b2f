/*
 * Turns this transform each frame by rotatePerSecond degrees scaled by frame time, in world or
 * local axes.
 */
using UnityEngine;

public class RotateOverTimeHelper : MonoBehaviour {

    public Vector3 rotatePerSecond;
    public bool useWorldReference;

    void Update() {
        transform.Rotate(rotatePerSecond * Time.deltaTime, useWorldReference ? Space.World : Space.Self);
    }
}
