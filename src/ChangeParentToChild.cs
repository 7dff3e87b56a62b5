/*
 * During Awake, searches depth-first under a given root for a Transform with a set name and moves
 * this object under it. Position, rotation and scale are then each set from local values, set from
 * world values, or left alone, and the active state can be made to match the new parent's. A
 * missing root or node only logs a message and leaves the object as it is.
 */
using UnityEngine;

[AddComponentMenu("Cytevia/Change Parent To Child In")]
public class ChangeParentToChild : MonoBehaviour
{
	[SerializeField]
	private Transform searchUnder = null;
	
	[SerializeField]
	private string nodeName;
	
	[SerializeField]
	private bool changeActive = false;
	
	[SerializeField]
	private Method changePosition;
	
	[SerializeField]
	private Method changeRotation;
	
	[SerializeField]
	private Method changeScale;
	
	[SerializeField]
	private Vector3 localPosition = Vector3.zero;
	
	[SerializeField]
	private Vector3 localRotation = Vector3.zero;
	
	[SerializeField]
	private Vector3 localScale = Vector3.one;
	
	public enum Method
	{
		Local,
		World,
		DontChange
	}

	/// <summary>
	/// Pre-order depth-first search that tests the starting Transform itself first, so searchUnder
	/// can match. The first match in child order wins, and null comes back when nothing matches.
	/// </summary>
	Transform RecursiveChildFind(Transform trans, string name)
	{
		if (trans.name == name)
		{
			return trans;
		}

		foreach (Transform child in trans)
		{
			Transform retTrans = RecursiveChildFind(child, name);

			if (retTrans != null)
			{
				return retTrans;
			}
		}
		return null;
	}

	private void Awake()
	{
		if(searchUnder)
		{
			// Find node
			Transform parent = RecursiveChildFind(searchUnder, nodeName);
			if(parent)
			{
				transform.parent = parent;
				
				switch(changePosition)
				{
					case Method.Local:
						transform.localPosition = localPosition;
						break;
					case Method.World:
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
						// Dividing by the parent's lossy scale brings the resulting world scale
						// close to localScale; a zero parent axis yields infinity.
						transform.localScale = new Vector3(
							localScale.x / parent.lossyScale.x, 
							localScale.y / parent.lossyScale.y, 
							localScale.z / parent.lossyScale.z);
						break;
					case Method.DontChange:
						break;
				}
				
				// Uses the legacy active flags; SetActiveRecursively applies the parent's state to
				// this object and all of its descendants.
				if(changeActive && parent.gameObject.active != gameObject.active)
					gameObject.SetActiveRecursively(parent.gameObject.active);
			}
			else
			{
				Debug.LogError("ChangeParentToChild[" + name + "] couldn't find the node[" + nodeName + "] under searchUnder[" + searchUnder.name + "]");
			}
		}
		else
		{
			Debug.LogWarning("ChangeParentToChild[" + name + "] missing searchUnder, will do nothing (remove this script if this is intentional)");			
		}
	}
}
