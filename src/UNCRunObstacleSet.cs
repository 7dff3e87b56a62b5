/*
 * Manages one group of obstacles. SetUpSet spawns a chooser at each spawn point, lets it pick an
 * obstacle with the given chance, shows the strafe obstacles and spawns pickups, and HideSet
 * undoes all of this. Editor context-menu commands collect the child spawns, strafe obstacles and
 * pickup controllers and name them in order of z.
 */
using UnityEngine;

public class UNCRunObstacleSet : MonoBehaviour
{
	[SerializeField]
	private Spline spline;

	[SerializeField]
	private float obstacleDistance;

	[SerializeField]
	private UNCRunObstacleChooserSpawn[] obstacleSpawns;
	/// <summary>
	/// Filled per spawn point by SetUpSetOld and cleared to null by OldHideSet; Awake sizes it from
	/// obstacleSpawns.
	/// </summary>
	private UNCRunObstacleChooser[] obstacles;

	[SerializeField]
	private UNCRunStrafeObstacle[] strafeObstacles;

	[SerializeField]
	private UNCPickUpController[] pickUpControllers;

	public bool isActive;
	private bool doingSetup;

	void Awake()
	{
		obstacles = new UNCRunObstacleChooser[obstacleSpawns.Length];
	}

	[ContextMenu("Find and Name Obstacles")]
	private void FindNameObstacles()
	{
		FindObstacles();
		NameObstacles();
	}

	private void FindObstacles()
	{
		obstacleSpawns = GetComponentsInChildren<UNCRunObstacleChooserSpawn>();
		strafeObstacles = GetComponentsInChildren<UNCRunStrafeObstacle>();
	}

	/// <summary>
	/// Sorts each array by world z, ascending, using selection sort, then renames each element by
	/// its position; for example, the third spawn becomes the set name plus
	/// ObstacleChooserSpawn_02.
	/// </summary>
	private void NameObstacles()
	{
		for (int i = 0; i < obstacleSpawns.Length; i++)
		{
			float minZ = obstacleSpawns[i].transform.position.z;
			int index = -1;

			// index stays -1 when no later element has a smaller z, which leaves element i in
			// place.
			for (int j = i; j < obstacleSpawns.Length; j++)
			{
				if (obstacleSpawns[j].transform.position.z < minZ)
				{
					minZ = obstacleSpawns[j].transform.position.z;
					index = j;
				}
			}

			if (index != -1)
			{
				UNCRunObstacleChooserSpawn spawn = obstacleSpawns[i];
				obstacleSpawns[i] = obstacleSpawns[index];
				obstacleSpawns[index] = spawn;
			}
		}

		for (int i = 0; i < obstacleSpawns.Length; i++)
		{
			obstacleSpawns[i].name = name + "ObstacleChooserSpawn" + i.ToString("_00");
		}

		for (int i = 0; i < strafeObstacles.Length; i++)
		{
			float minZ = strafeObstacles[i].transform.position.z;
			int index = -1;

			for (int j = i; j < strafeObstacles.Length; j++)
			{
				if (strafeObstacles[j].transform.position.z < minZ)
				{
					minZ = strafeObstacles[j].transform.position.z;
					index = j;
				}
			}

			if (index != -1)
			{
				UNCRunStrafeObstacle spawn = strafeObstacles[i];
				strafeObstacles[i] = strafeObstacles[index];
				strafeObstacles[index] = spawn;
			}
		}

		for (int i = 0; i < strafeObstacles.Length; i++)
		{
			strafeObstacles[i].name = "StrafeObstacle" + i.ToString("_00");
		}
	}

	public void SetUpSet(float czSpawnChance)
	{
		Debug.Log("Setup " + name);
		
		SetUpSetOld(czSpawnChance);
	}

	public void SetUpSetOld(float czSpawnChance)
	{
		for (int i = 0; i < obstacleSpawns.Length; i++)
		{
			obstacles[i] = obstacleSpawns[i].Spawn();
			obstacles[i].ChooseObstacle(czSpawnChance);
		}

		foreach (UNCRunStrafeObstacle strafeObstacle in strafeObstacles)
		{
			strafeObstacle.Show();
		}

		foreach (UNCPickUpController pickUp in pickUpControllers)
		{
			pickUp.SpawnPickups(true);
		}
	}

	public void HideSet(bool hideImmediately)
	{
		Debug.Log("Hiding " + name);

		if (doingSetup)
		{
			StopCoroutine("SetupRoutine");
			doingSetup = false;
		}

		OldHideSet();
	}

	private void OldHideSet()
	{
		for (int i = 0; i < obstacleSpawns.Length; i++)
		{
			// Only spawn points with a live chooser are despawned, so a second hide skips them.
			if (obstacles[i] != null)
			{
				obstacles[i].HideCurrent();
				obstacles[i] = null;
				obstacleSpawns[i].Despawn();
			}
		}

		foreach (UNCRunStrafeObstacle strafeObstacle in strafeObstacles)
		{
			strafeObstacle.Hide();
		}

		foreach (UNCPickUpController pickUp in pickUpControllers)
		{
			pickUp.HidePickups(true);
		}
	}

	[ContextMenu("Find PickupControllers")]
	private void FindPickupControllers()
	{
		pickUpControllers = GetComponentsInChildren<UNCPickUpController>();
	}
}
