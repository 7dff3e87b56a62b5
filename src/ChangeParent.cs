/*
 * Moves this object under a chosen Transform during Awake, then sets position, rotation and scale.
 * Each of the three is set from local values, set from world values, or left alone.
 */
using UnityEngine;

[AddComponentMenu("Cytevia/Change Parent")]
public class ChangeParent : MonoBehaviour
{
	public Transform parent = null;
	
	public Method changePosition;
	public Method changeRotation;
	public Method changeScale;
	
	public Vector3 localPosition = Vector3.zero;
	public Vector3 localRotation = Vector3.zero;
	public Vector3 localScale = Vector3.one;

	public enum Method
	{
		Local,
		World,
		DontChange
	}

	private void Awake()
	{
		if(parent)
		{
			// Assigning parent keeps the current world pose, so DontChange leaves that part of the
			// object where it was in the world.
			transform.parent = parent;
			
			switch(changePosition)
			{
				case Method.Local:
					transform.localPosition = localPosition;
					break;
				case Method.World:
					// World mode uses the localPosition field as a world position.
					transform.position = localPosition;
					break;
				case Method.DontChange:
					break;
			}
			
			switch(changeRotation)
			{
				case Method.Local:
					transform.localRotation = Quaternion.Euler(localRotation);
					break;
				case Method.World:
					transform.rotation = Quaternion.Euler(localRotation);
					break;
				case Method.DontChange:
					break;
			}
			
			switch(changeScale)
			{
				case Method.Local:
					transform.localScale = localScale;
					break;
				case Method.World:
					// World scale divides by the parent's lossy scale: a target of 2 under a
					// parent scaled 4 gives a local scale of 0.5, and a zero parent axis gives
					// infinity.
					transform.localScale = new Vector3(
                        localScale.x / parent.lossyScale.x,
                        localScale.y / parent.lossyScale.y, 
                        localScale.z / parent.lossyScale.z );
					break;
				case Method.DontChange:
					break;
			}
		}
		else
		{
			Debug.LogWarning("ChangeParent[" + name + "] missing parent node, will do nothing (remove this script if this is intentional)");
		}
	}
}
