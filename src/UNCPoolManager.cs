using UnityEngine;
using System.Collections;

/// <summary>
/// Fills every pool of the level, one after another, when the scene starts. The game manager waits
/// for initialized before the first run.
/// </summary>
public class UNCPoolManager : MonoBehaviour
{
	public static UNCPoolManager instance;

	public bool initialized { get; private set; }

	void Awake()
	{
		if(instance != null)
		{
			Destroy(this);
			return;
		}

		instance = this;
	}

	/// <summary>
	/// Runs after every Awake, so each pool has its instance set.
	/// </summary>
	IEnumerator Start()
	{
		yield return UNCStatuePool.instance.SetupPool();
		yield return UNCCoinPool.instance.SetupPool();
		yield return UNCCZOrbPool.instance.SetupPool();
		yield return UNCTemplePistonTrapPool.instance.SetupPool();
		yield return UNCRunObstacleChooserPool.instance.SetupPool();

		// Strafe obstacles are normally scene children of the obstacle sets, so this pool is
		// optional.
		if(UNCRunStrafeObstaclePool.instance != null)
		{
			yield return UNCRunStrafeObstaclePool.instance.SetupPool();
		}

		initialized = true;
	}
}
