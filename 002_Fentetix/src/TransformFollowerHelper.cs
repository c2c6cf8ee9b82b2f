using UnityEngine;

/// <summary>
/// Copies another transform's position onto this one each frame while shouldFollow is set. The
/// rotation is left as it is.
/// </summary>
public class TransformFollowerHelper : MonoBehaviour {

    public Transform transformToFollow;
    public bool shouldFollow;

    void Update() {
        if (shouldFollow) {
            transform.position = transformToFollow.position;
        }
    }
}
