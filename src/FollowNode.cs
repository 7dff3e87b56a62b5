/*
 * Each LateUpdate copies Node's world position, world rotation and local scale onto this object.
 */
using UnityEngine;

public class FollowNode : MonoBehaviour
{
	[SerializeField] Transform node;
	
	public Transform Node
	{
        get {
			return node;
		}
        set {
			node = value;
		}
    }
	
	void LateUpdate()
	{
        transform.position = node.position;
        transform.rotation = node.rotation;
        transform.localScale = node.localScale;
	}
}
