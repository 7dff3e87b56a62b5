/*
 * Adds the look-at target's local rotation on top of the base look-at.
 */
using UnityEngine;
public class UNCCameraControllerBalance : UNCCameraControllerBase {

    public override void UpdateCameraLookAt() {
        base.UpdateCameraLookAt();
        controlCamera.transform.localEulerAngles += lookAtTarget.localEulerAngles;

    }

}
