/*
 * Lets the mouse spin a target transform and fling it with momentum that friction slowly wears
 * down. OnMouseDown grabs the target. While it is grabbed, Update calls OnMouseMove each frame,
 * which sets the velocity from the mouse movement and rotates the target by that amount directly.
 * OnMouseUp releases it and may boost the velocity. Once the target is released and idle, it can
 * either turn back to its starting rotation or spin on its own after a delay.
 */
using UnityEngine;

public class FreeMouseRotateHelper : MonoBehaviour {

    [Header("Rotate and fling")]
    public Transform targetTransform;
    public float friction = 0.01f;
    public float sensitivity = 1f;
    public float flingForce = 10f;
    /// <summary>
    /// Compared with the squared velocity, so 5 means a speed of about 2.24.
    /// </summary>
    public float flingMinSpeedMinSqr = 5f;

    [Space(10f)]
    [Header("Auto rotate")]
    public bool useAutoRotate;
    public Vector3 autoRotateSpeed;
    public float autoRotateDelay = 3f;

    [Space(10f)]
    [Header("Auto return")]
    public bool useAutoReturn;
    /// <summary>
    /// Captured in Awake as the rotation that auto return moves back toward.
    /// </summary>
    Quaternion autoReturnRotation;
    public float autoReturnSpeed;
    public float autoReturnDelay = 1f;


    Vector3 prevMousePos;
    Vector3 currVel;
    bool isGrabbed;
    float timeSinceMovement;

    void Awake() {
        autoReturnRotation = targetTransform.rotation;
    }

    void Update() {

        if (null == targetTransform) {
            return;
        }

        // rotate with current velocity
        if (!isGrabbed) {
            // currVel is in degrees per second around world axes.
            targetTransform.Rotate(currVel * Time.deltaTime, Space.World);
        } else {
            OnMouseMove();
        }

        // apply friction
        float f = 1.0f - friction * Time.deltaTime;
        currVel *= f;
        // Snaps a nearly stopped spin to zero, so the auto rotate check below can pass.
        if (currVel.sqrMagnitude < 1.5f) {
            currVel = Vector3.zero;
        }

        // Auto return takes priority, and auto rotate runs only when auto return is off or the
        // start rotation has been reached.
        if (!isGrabbed && useAutoReturn && targetTransform.rotation != autoReturnRotation) {
            timeSinceMovement += Time.deltaTime;
            if (timeSinceMovement >= autoReturnDelay) {
                targetTransform.rotation = Quaternion.RotateTowards(targetTransform.rotation, autoReturnRotation, autoReturnSpeed * Time.deltaTime);
            }
            
        } else if (!isGrabbed && useAutoRotate && currVel.sqrMagnitude < 0.5f) {
            timeSinceMovement += Time.deltaTime;
            if (timeSinceMovement >= autoRotateDelay) {
                // This Rotate call uses local axes, unlike the world-space drag rotation.
                targetTransform.Rotate(autoRotateSpeed * Time.deltaTime);
            }            
        }
    }

    public void OnMouseDown() {
        isGrabbed = true;
        timeSinceMovement = 0f;
        prevMousePos = Input.mousePosition;
        currVel = Vector3.zero;
    }

    public void OnMouseMove() {
        if (!isGrabbed) {
            return;
        }
        var delta = Input.mousePosition - prevMousePos;
        // A horizontal drag turns the target about Y and a vertical drag turns it about X. With
        // sensitivity 1, a 10 px drag to the right gives a y of -10.
        currVel.y = -delta.x * sensitivity;
        currVel.x = delta.y * sensitivity;
        // Rotates by the raw per-frame mouse delta, with no frame time scaling, so the target
        // follows the cursor exactly.
        targetTransform.Rotate(currVel, Space.World);
        prevMousePos = Input.mousePosition;
    }

    public void OnMouseUp() {
        isGrabbed = false;
        timeSinceMovement = 0f;
        // A last frame delta of 10 px gives a squared speed of 100, which is above 5. With
        // flingForce 10 the velocity becomes -100 degrees per second, and Update then applies it
        // over time.
        if (currVel.sqrMagnitude > flingMinSpeedMinSqr) {
            currVel *= flingForce;
        }
    }
}
