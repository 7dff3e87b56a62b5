/*
 * After other movement each frame, the camera follows only the target's z.
 */
using UnityEngine;

public class GRCZ1CameraController : MonoBehaviour {
	public Transform target;

	void LateUpdate () {
		transform.position = new Vector3(transform.position.x, transform.position.y, target.position.z);
	}
}
