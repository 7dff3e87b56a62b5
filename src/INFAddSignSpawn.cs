/*
 * Spawns a prefab at this object's pose from an editor context menu and draws a wire box gizmo
 * around the region set by center and size. The eight corners are cached in fields, so with
 * updateGizmos off the last computed box keeps being drawn even after the object moves. With
 * rotateGizmos on, the corners turn with the object's rotation about its position.
 */
using UnityEngine;

public class INFAddSignSpawn : INFSpawn
{
	[SerializeField]
	private GameObject prefab;
	[SerializeField]
	private Vector3 center;
	[SerializeField]
	private Vector3 size;

	/// <summary>
	/// Cached box corners: the a points lie on the +z face and the b points on the -z face,
	/// numbered 1 top-left, 2 top-right, 3 bottom-left, 4 bottom-right.
	/// </summary>
	private Vector3 a1, a2, a3, a4, b1, b2, b3, b4;

	[SerializeField]
	private bool drawGizmos = true;
	[SerializeField]
	private bool updateGizmos = true;
	[SerializeField]
	private bool rotateGizmos = true;

	void OnDrawGizmos()
	{

		if (!drawGizmos)
			return;

		if(updateGizmos)
		{
			// For position (0,0,0), center (0,1,0) and size (2,2,2), a1 comes out as (-1,2,1) and
			// b4 as (1,0,-1); the transform's scale is not applied.
			a1 = transform.position + center;
			a1.x -= size.x * 0.5f;
			a1.y += size.y * 0.5f;
			a1.z += size.z * 0.5f;
			
			a2 = transform.position + center;
			a2.x += size.x * 0.5f;
			a2.y += size.y * 0.5f;
			a2.z += size.z * 0.5f;
			
			a3 = transform.position + center;
			a3.x -= size.x * 0.5f;
			a3.y -= size.y * 0.5f;
			a3.z += size.z * 0.5f;
			
			a4 = transform.position + center;
			a4.x += size.x * 0.5f;
			a4.y -= size.y * 0.5f;
			a4.z += size.z * 0.5f;
			
			b1 = transform.position + center;
			b1.x -= size.x * 0.5f;
			b1.y += size.y * 0.5f;
			b1.z -= size.z * 0.5f;
			
			b2 = transform.position + center;
			b2.x += size.x * 0.5f;
			b2.y += size.y * 0.5f;
			b2.z -= size.z * 0.5f;
			
			b3 = transform.position + center;
			b3.x -= size.x * 0.5f;
			b3.y -= size.y * 0.5f;
			b3.z -= size.z * 0.5f;
			
			b4 = transform.position + center;
			b4.x += size.x * 0.5f;
			b4.y -= size.y * 0.5f;
			b4.z -= size.z * 0.5f;

			// The pivot is the transform position, not the box center, so the center offset is
			// rotated as well.
			if(rotateGizmos)
			{
				a1 = RotatePointAroundPivot(a1, transform.position, transform.rotation);
				a2 = RotatePointAroundPivot(a2, transform.position, transform.rotation);
				a3 = RotatePointAroundPivot(a3, transform.position, transform.rotation);
				a4 = RotatePointAroundPivot(a4, transform.position, transform.rotation);
				b1 = RotatePointAroundPivot(b1, transform.position, transform.rotation);
				b2 = RotatePointAroundPivot(b2, transform.position, transform.rotation);
				b3 = RotatePointAroundPivot(b3, transform.position, transform.rotation);
				b4 = RotatePointAroundPivot(b4, transform.position, transform.rotation);
			}

		}

		Color gizmosColor = Gizmos.color;

		Gizmos.color = Color.white;

		Gizmos.DrawLine(a1, a2);
		Gizmos.DrawLine(a2, a4);
		Gizmos.DrawLine(a4, a3);
		Gizmos.DrawLine(a3, a1);

		Gizmos.color = Color.gray;
		
		Gizmos.DrawLine(a1, b1);
		Gizmos.DrawLine(a2, b2);
		Gizmos.DrawLine(a3, b3);
		Gizmos.DrawLine(a4, b4);

		Gizmos.color = Color.black;
		Gizmos.DrawLine(b1, b2);
		Gizmos.DrawLine(b2, b4);
		Gizmos.DrawLine(b4, b3);
		Gizmos.DrawLine(b3, b1);

		// Restoring the saved color keeps other gizmo drawing unaffected.
		Gizmos.color = gizmosColor;
	}

	Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Quaternion rotation) 
	{
		return rotation * (point - pivot) + pivot;
	}

	[ContextMenu("Spawn")]
	public void Spawn()
	{
		GameObject spawn = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
		// As a child, the spawned object moves with this spawner.
		spawn.transform.parent = transform;
	}
}
