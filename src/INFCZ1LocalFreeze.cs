/*
 * Pins chosen local position and Euler rotation axes. Awake records the current values of the
 * checked axes, and every Update writes those values back. Unchecked axes keep whatever else set
 * them.
 */
using UnityEngine;

public class INFCZ1LocalFreeze : MonoBehaviour {

    [SerializeField]
    private bool FreezeLocalPositionX;
    [SerializeField]
    private bool FreezeLocalPositionY;
    [SerializeField]
    private bool FreezeLocalPositionZ;
    [SerializeField]
    private bool FreezeLocalRotationX;
    [SerializeField]
    private bool FreezeLocalRotationY;
    [SerializeField]
    private bool FreezeLocalRotationZ;

    /// <summary>
    /// Awake replaces the value in each of these fields whose axis is checked, and fields for
    /// unchecked axes are never read.
    /// </summary>
    [SerializeField]
    private float FrozenLocalPositionX;
    [SerializeField]
    private float FrozenLocalPositionY;
    [SerializeField]
    private float FrozenLocalPositionZ;
    [SerializeField]
    private float FrozenLocalRotationX;
    [SerializeField]
    private float FrozenLocalRotationY;
    [SerializeField]
    private float FrozenLocalRotationZ;

    private void Awake() {
        this.Freeze();
    }

    private void Update() {
        this.RestoreFrozen();
    }
    
    /// <summary>
    /// This method is public so the pinned values can be captured again from the current transform
    /// at any time; unchecked axes keep their stored values.
    /// </summary>
    public void Freeze() {
        if(this.FreezeLocalPositionX) {
            this.FrozenLocalPositionX = transform.localPosition.x;
        }
        if(this.FreezeLocalPositionY) {
            this.FrozenLocalPositionY = transform.localPosition.y;
        }
        if(this.FreezeLocalPositionZ) {
            this.FrozenLocalPositionZ = transform.localPosition.z;
        }
        
        if(this.FreezeLocalRotationX) {
            this.FrozenLocalRotationX = transform.localEulerAngles.x;
        }
        if(this.FreezeLocalRotationY) {
            this.FrozenLocalRotationY = transform.localEulerAngles.y;
        }
        if(this.FreezeLocalRotationZ) {
            this.FrozenLocalRotationZ = transform.localEulerAngles.z;
        }
    }
    
    public void RestoreFrozen() {
        // Example: with only FreezeLocalPositionY set and y = 2 at Awake, an object moved to (3,
        // 5, 1) is put back to (3, 2, 1) on the next Update.
        Vector3 pos = transform.localPosition;
        if(this.FreezeLocalPositionX) {
            pos.x = this.FrozenLocalPositionX;
        }
        if(this.FreezeLocalPositionY) {
            pos.y = this.FrozenLocalPositionY;
        }
        if(this.FreezeLocalPositionZ) {
            pos.z = this.FrozenLocalPositionZ;
        }

        this.transform.localPosition = pos;

        // Position and rotation are written back even when no axis is checked; in that case the
        // assigned values are the ones just read.
        Vector3 rot = transform.localEulerAngles;
        if(this.FreezeLocalRotationX) {
            rot.x = this.FrozenLocalRotationX;
        }
        if(this.FreezeLocalRotationY) {
            rot.y = this.FrozenLocalRotationY;
        }
        if(this.FreezeLocalRotationZ) {
            rot.z = this.FrozenLocalRotationZ;
        }

        this.transform.localEulerAngles = rot;
    }
}
