/*
 * In LateUpdate, casts a ray straight down onto groundLayers and places the shadow at the hit
 * point, facing the surface normal; with no hit within raycastLength it is moved far away.
 */
using UnityEngine;

public class LBPKBlobShadow : MonoBehaviour
{
	public Transform blobShadowTransform;
	public LayerMask groundLayers;
	public float raycastLength = 10;
	private RaycastHit hit;

	void LateUpdate()
	{
		if(Physics.Raycast(transform.position, Vector3.down, out hit, raycastLength, groundLayers)) {
			blobShadowTransform.position = hit.point;
			blobShadowTransform.rotation = Quaternion.LookRotation(hit.normal, transform.up);
		}
		else {
            blobShadowTransform.position = Vector3.one * -10000;
        }
	}
}
