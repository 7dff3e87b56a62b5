using UnityEngine;

/// <summary>
/// Keeps this object facing targetTransform, as the effects on grabbables face the camera.
/// </summary>
public class LookAtTransform : MonoBehaviour {

    public Transform targetTransform;

    void LateUpdate() {
        if (targetTransform) {
            transform.LookAt(targetTransform);
        }
    }
}
