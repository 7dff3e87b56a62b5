using UnityEngine;

/// <summary>
/// Editor marker for a climb node. UNCConnectNodes builds the climb graph on these; a spawned node
/// copies their settings in PostSpawnSetup.
/// </summary>
public class UNCClimbNodeSpawn : MonoBehaviour
{
	public bool hide;
	public bool canFall = true;
	public bool canToggle;
	public bool hasDanger;
	public UNCGamePlayerClimb player;
	public float stableTime;
	public float panicTime = 0.2f;
	public float warningTime = 1.5f;
	public float inTime = 1f;
	public float outTime = 2f;
	public float toggleoffset;
	public float extraOffset;
	public int activateDangerSteps = 3;
	public UNCClimbNodeSpawn[] climbableNodes = new UNCClimbNodeSpawn[0];
	public UNCClimbNodeSpawn[] activatesDangers;
	public Vector2[] climbableNodeTargetVectors = new Vector2[0];
	public UNCClimbNode spawned;
	public UNCConnectNodes connector;

	/// <summary>
	/// The direction on the wall (x right, y up) to each climbable node, normalized, for comparing
	/// with a swipe. Example: a node 3 right and 4 up gives (0.6, 0.8).
	/// </summary>
	public void CalcTargetVectors()
	{
		climbableNodeTargetVectors = new Vector2[climbableNodes.Length];
		for(int i = 0; i < climbableNodes.Length; i++)
		{
			Vector3 delta = climbableNodes[i].transform.position - transform.position;
			climbableNodeTargetVectors[i] = new Vector2(delta.x, delta.y).normalized;
		}
	}
}
