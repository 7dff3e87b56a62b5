/*
 * Pools a fixed number of hidden pickups. On each LBPKCZ2Game.onInitialize it lays them out along
 * a randomized curve whose time is the forward distance and whose value is the sideways offset.
 */
using UnityEngine;

public class LBPKCZ2ObjectSpawner : MonoBehaviour
{
	public LBPKCZ2PickupScore prefab;
	private LBPKCZ2PickupScore[] objectList;

	public int pickups = 100;

	public float xRange = 10;

	public float distanceBetweenCurveNodes = 10;

	public float totalCurveDistance = 100;

	private AnimationCurve spawnCurve;

	void Awake()
	{
		var list = new BetterList<LBPKCZ2PickupScore>();
		for (int i = 0; i < pickups; i++)
		{
			var pickup = Instantiate(prefab, Vector3.one * 1000, Quaternion.identity) as LBPKCZ2PickupScore;
			pickup.SetDisabled();
			pickup.transform.parent = transform;
			list.Add(pickup);
		}
		objectList = list.ToArray();

		// Places a key every distanceBetweenCurveNodes up to totalCurveDistance inclusive: 100 /
		// 10 rounds to 10, plus 1 gives 11 keys at 0, 10, ..., 100, all with flat tangents.
		var keyframeList = new Keyframe[Mathf.RoundToInt(totalCurveDistance / distanceBetweenCurveNodes) + 1];
		for (int i = 0; i < keyframeList.Length; i++)
		{
			keyframeList[i].time = i * distanceBetweenCurveNodes;
			keyframeList[i].inTangent = 0f;
			keyframeList[i].outTangent = 0f;
		}
		spawnCurve = new AnimationCurve(keyframeList);


		LBPKCZ2Game.onInitialize += SpawnPickups;
	}

	void OnDestroy()
	{
		LBPKCZ2Game.onInitialize -= SpawnPickups;
	}

	void SpawnPickups()
	{
		for (var i = 0; i < spawnCurve.keys.Length; i++)
        {
			// Only the values change, each drawn from [-xRange, xRange]; the key times stay fixed.
			spawnCurve.MoveKey(i, new Keyframe(spawnCurve.keys[i].time, Random.Range(-xRange, xRange), 0f, 0f));
        }

		for (int i = 0; i < pickups; i++)
		{
			// Pickups sit at even distances; with 100 pickups over a distance of 100 they land at
			// 0 to 99, so none sits on the last key.
			float spawnHeight = ((float)i / (float)pickups) * totalCurveDistance;
			objectList[i].SetEnabled(new Vector2(spawnCurve.Evaluate(spawnHeight), spawnHeight));
		}
	}
}
