/*
 * Eases sudden jumps in this object's local pose: each LateUpdate blends from the pose kept last
 * frame toward the pose set this frame, and InitializeTransform makes the next LateUpdate adopt
 * the current pose without blending.
 */
using UnityEngine;

public class ARCameraInterpolation : MonoBehaviour
{
	public float maxSpeed = 24f;

	bool initializeTransform = false;

	Vector3 lastPosition = Vector3.zero;
	Quaternion lastRotation = Quaternion.identity;

	void LateUpdate()
	{
		if (initializeTransform)
		{
			initializeTransform = false;
			lastPosition = transform.localPosition;
			lastRotation = transform.localRotation;
			return;
		}

		// Slerp clamps t to 1, so at 60 fps with maxSpeed 24 t is 0.4, and at 24 fps or below no
		// easing remains.
		transform.localPosition = Vector3.Slerp(lastPosition, transform.localPosition, Time.deltaTime * maxSpeed);
		transform.localRotation = Quaternion.Slerp(lastRotation, transform.localRotation, Time.deltaTime * maxSpeed);

		lastPosition = transform.localPosition;
		lastRotation = transform.localRotation;
	}

	public void InitializeTransform()
	{
		initializeTransform = true;
	}
}
