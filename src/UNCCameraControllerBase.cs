/*
 * Steers a camera toward position and look-at targets and produces a wandering step for a death
 * camera. The position overloads funnel into UpdateCameraPos(bool, Transform, float), the look-at
 * overloads into UpdateCameraLookAt(Transform, float). Both take speeds from the shared
 * UNCCameraShared object, whose lookAtPos is the point the camera faces. Update refreshes the
 * inherited unscaled delta that the timescale-ignoring paths read.
 */
using System;
using UnityEngine;

public class UNCCameraControllerBase : IgnoreTimeScale {

    [SerializeField]
    private float positionSpeed = 1f;
    [SerializeField]
    private float lookAtSpeed = 1f;
    [SerializeField]
    private float changePosSpeedSpeed;
    [SerializeField]
    private float changeRotSpeedSpeed;

    [SerializeField]
    protected Camera controlCamera;
    [SerializeField]
    protected UNCCameraShared shared;
    
    public Transform cameraTargets;
    [SerializeField]
    private Transform positionTarget;
    [SerializeField]
    protected Transform lookAtTarget;
    
    [SerializeField]
    private float deathCameraSpeed;
    [SerializeField]
    private float speedBackMultiplier;

    [SerializeField]
    private Vector3 deathCameraSphere;
    [SerializeField]
    private Vector3 moveBackOffset;
    
    [SerializeField]
    private float changeDirectionIntervalMin;
    [SerializeField]
    private float changeDirectionIntervalMax;
    [SerializeField]
    private float changeDirectionSmoothness;

    private Vector3 deathCameraOffset = Vector3.zero;
    private float changeDirectionTimer;
    private Vector3 targetVector;

    private void Update()
    {
        UpdateRealTimeDelta();
    }

    public void UpdateCameraPos() {
        UpdateCameraPos(positionTarget, positionSpeed);
    }
    
    public void UpdateCameraPos(bool ignoreTimescale) {
        UpdateCameraPos(ignoreTimescale, positionTarget, positionSpeed);
    }

    public void UpdateCameraPos(Transform target) {
        UpdateCameraPos(target, positionSpeed);
    }

    public void UpdateCameraPos(float speed) {
        UpdateCameraPos(positionTarget, speed);
    }
        
    public void UpdateCameraPos(Transform target, float speed) {
        UpdateCameraPos(false, target, speed);
    }
    
    public void UpdateCameraPos(bool ignoreTimescale, Transform target, float speed) {
        Vector3 oldPosition = controlCamera.transform.position;
        // Covers a fraction of the remaining distance each frame: delta time times the speed from
        // shared.GetNewPosSpeed.
        Vector3 newPosition = Vector3.Lerp(oldPosition, target.position, ((ignoreTimescale) ? realTimeDelta : Time.deltaTime) * shared.GetNewPosSpeed(speed, changePosSpeedSpeed));
        Vector3 posDelta = newPosition - oldPosition;
        // Shifts the look-at point by the same delta, so moving the camera does not by itself turn
        // it.
        shared.lookAtPos = shared.lookAtPos + posDelta;
        controlCamera.transform.position = newPosition;
    }
    
    public virtual void UpdateCameraLookAt() {
        UpdateCameraLookAt(lookAtTarget, lookAtSpeed);
    }
     
    public void UpdateCameraLookAt(Transform target) {
        UpdateCameraLookAt(target, lookAtSpeed);
    }
    
    public void UpdateCameraLookAt(float speed) {
        UpdateCameraLookAt(lookAtTarget, speed);
    }

    public void UpdateCameraLookAt(Transform target, float speed) {
        // Always uses scaled Time.deltaTime, unlike the position update.
        shared.lookAtPos = Vector3.Lerp(shared.lookAtPos, target.position, Time.deltaTime * shared.GetNewRotSpeed(speed, changeRotSpeedSpeed));
        controlCamera.transform.LookAt(shared.lookAtPos);
    }

    public Vector3 GetDeathCameraMoveVector(bool useBackOffset, Vector3 deathCameraOrigo) {
        // Counts down in unscaled time; on expiry a new interval between min and max is drawn with
        // a new direction.
        changeDirectionTimer -= realTimeDelta;
        if (changeDirectionTimer <= 0) {
            changeDirectionTimer = UnityEngine.Random.Range(changeDirectionIntervalMin, changeDirectionIntervalMax);
            targetVector = Vector3.zero;
            // Each component is uniform in [-size/2, size/2], e.g. deathCameraSphere.x 2 gives -1
            // to 1; the vector is then normalized.
            targetVector.x = UnityEngine.Random.Range(0, deathCameraSphere.x) - deathCameraSphere.x*0.5f;
            targetVector.y = UnityEngine.Random.Range(0, deathCameraSphere.y) - deathCameraSphere.y*0.5f;
            targetVector.z = UnityEngine.Random.Range(0, deathCameraSphere.z) - deathCameraSphere.z*0.5f;
            targetVector.Normalize();
        }

        // Weighting the old offset by changeDirectionSmoothness makes higher values turn more
        // slowly; renormalizing keeps it unit length.
        deathCameraOffset = (deathCameraOffset * changeDirectionSmoothness + targetVector).normalized;

        Vector3 deathCamPos = deathCameraOrigo + deathCameraOffset;
        if (useBackOffset) {
            deathCamPos += moveBackOffset;
        }

        // A per-frame step from cameraTargets toward the chosen point, scaled by deathCameraSpeed
        // and unscaled delta, z multiplied by speedBackMultiplier; the caller applies it.
        Vector3 moveDir = (deathCamPos - cameraTargets.position).normalized * deathCameraSpeed * realTimeDelta;
        moveDir.z *= speedBackMultiplier;
        
        
        return moveDir;
    }

}
