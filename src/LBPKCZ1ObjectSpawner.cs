/*
 * Pools pickupsPerLap hidden pickups at Awake. On each LBPKCZ1Game.onInitialize it places all of
 * them along the reference animation at even fractions, switching side in streaks of random
 * length.
 */
using UnityEngine;

public class LBPKCZ1ObjectSpawner : MonoBehaviour
{
	public LBPKCZ1PickupScore prefab;
	private LBPKCZ1PickupScore[] objectList;

	public int pickupsPerLap = 10;

	public int minStreak = 3;
	public int maxStreak = 8;

	void Awake()
	{
		var list = new BetterList<LBPKCZ1PickupScore>();
		for (int i = 0; i < pickupsPerLap; i++)
		{
			var pickup = Instantiate(prefab, Vector3.one * 1000, Quaternion.identity) as LBPKCZ1PickupScore;
			pickup.SetDisabled();
			pickup.transform.parent = transform;
			list.Add(pickup);
		}
		objectList = list.ToArray();

		LBPKCZ1Game.onInitialize += SpawnPickups;
	}

	void OnDestroy()
	{
		LBPKCZ1Game.onInitialize -= SpawnPickups;
	}

	void SpawnPickups()
	{
		// The integer Random.Range excludes its max, so with the defaults a streak runs 3 to 7
		// pickups before the side flips.
		int streakIndex = Random.Range(minStreak, maxStreak);
		bool dir = Random.value >= 0.5f;

		for (int i = 0; i < pickupsPerLap; i++)
		{
			objectList[i].SetEnabled(i / (float)pickupsPerLap, dir);
			streakIndex--;

			if (streakIndex <= 0)
			{
				streakIndex = Random.Range(minStreak, maxStreak);
				dir = !dir;
			}
		}
	}
}
