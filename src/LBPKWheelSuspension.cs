/*
 * Moves wheel transforms to meet the ground. On each LateUpdate every wheel casts a ray along its
 * parent's negative forward axis and moves along local z to the hit, or eases back to its rest
 * offset when nothing is hit. Awake copies the shared layer mask and strength into every wheel, so
 * later changes to those fields do not reach the wheels.
 */
using UnityEngine;

public class LBPKWheelSuspension : MonoBehaviour
{
    public Wheel[] wheels;
    public LayerMask groundLayers;
    public float suspensionStrength = 4f;

    [System.Serializable]
    public class Wheel
    {
        public Transform wheelTransform;
        public float suspensionDistance = 0.5f;
        public float wheelRadius = 0.5f;

        /// <summary>
        /// Rest local z captured in Initialize; the wheel returns here when the ray hits nothing.
        /// </summary>
        private float yOffset;
        private LayerMask groundLayers;
        private RaycastHit hit;
        private float suspensionStrength;

        /// <summary>
        /// Must run before SetOffset; records the wheel's current local z as its rest position.
        /// </summary>
        public void Initialize(LayerMask layers, float strength)
        {
            yOffset = wheelTransform.localPosition.z;
            groundLayers = layers;
            suspensionStrength = strength;
        }

        public void SetOffset()
        {
            // The ray starts suspensionDistance ahead along the parent's forward and reaches back
            // to radius past the parent, a length of radius plus suspensionDistance.
            if (Physics.Raycast(wheelTransform.parent.position + wheelTransform.parent.forward * suspensionDistance, -wheelTransform.parent.forward, out hit, wheelRadius + suspensionDistance, groundLayers))
            {
                // A hit at distance d puts the wheel at rest + suspensionDistance - d + radius. With
                // rest 0, suspensionDistance 0.5, d 0.8 and radius 0.5, that is 0.2.
                wheelTransform.localPosition = new Vector3(0f, 0f, yOffset + suspensionDistance + -hit.distance + wheelRadius);
            }
            else
            {
                // Eases back to rest at a rate set by suspensionStrength, which is 4 by default;
                // local x and y are forced to 0.
                wheelTransform.localPosition = Vector3.Lerp(wheelTransform.localPosition, new Vector3(0f, 0f, yOffset), Time.deltaTime * suspensionStrength);
            }
        }
    }

    void Awake()
    {
        foreach (Wheel wheel in wheels)
        {
            wheel.Initialize(groundLayers, suspensionStrength);
        }
    }

    void LateUpdate()
    {
        foreach (Wheel wheel in wheels)
        {
            wheel.SetOffset();
        }
    }

    /// <summary>
    /// Draws the same span as the ray, but from the wheel's own position and axis rather than its
    /// parent's.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        foreach (Wheel wheel in wheels)
        {
            if (wheel.wheelTransform != null)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawLine(wheel.wheelTransform.position + wheel.wheelTransform.forward * wheel.suspensionDistance, wheel.wheelTransform.position + wheel.wheelTransform.forward * wheel.suspensionDistance + -wheel.wheelTransform.forward * (wheel.wheelRadius + wheel.suspensionDistance));
            }
        }
    }
}
