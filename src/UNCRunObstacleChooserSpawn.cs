using UnityEngine;

/// <summary>
/// Marks where an obstacle set takes an obstacle chooser from the pool.
/// </summary>
public class UNCRunObstacleChooserSpawn : MonoBehaviour
{
	private UNCRunObstacleChooser spawned;

	public UNCRunObstacleChooser Spawn()
	{
		if(spawned != null)
		{
			Despawn();
		}

		spawned = UNCRunObstacleChooserPool.instance.GetRunObstacleChooser(transform);
		return spawned;
	}

	public void Despawn()
	{
		UNCRunObstacleChooserPool.instance.ReturnRunObstacleChooser(spawned);
		spawned = null;
	}
}
