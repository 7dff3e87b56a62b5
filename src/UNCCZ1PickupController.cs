/*
 * Recycles a fixed pool of columns along a spline. Initialize places the pool at evenly spaced
 * spline parameters, and TickController moves the oldest column to the next free slot once the
 * player position plus spawnOffset passes it. Statues come from an accumulator that fires once
 * every statueEveryRColumns columns and carries the remainder forward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UNCCZ1PickupController : MonoBehaviour 
{
	[SerializeField]
	private Spline gameSpline;
	[SerializeField]
	private UNCCZ1PickupColumn[] pickupColumns;

	private Queue<UNCCZ1PickupColumn> columnQueue;
	[SerializeField]
	private int totalColumns;
	private float columnEverySplinePos;
	[SerializeField]
	private int numberOfStatues;
	private float statueEveryRColumns;
	private float spawnsWithoutStatue = 0f;
	private int spawnedColumns = 0;

	[SerializeField]
	private float spawnOffset;

	private void Awake()
	{
		columnQueue = new Queue<UNCCZ1PickupColumn>();
		// 20 columns and 3 statues give 6.67, so statues land on the 7th, 14th and 20th column as
		// the remainder carries over.
		statueEveryRColumns = (float)totalColumns / numberOfStatues;
		columnEverySplinePos = 1f / totalColumns;
	}

	public void Initialize()
	{
		spawnedColumns = 0;
		spawnsWithoutStatue = 0f;
		for(int i = 0; i < pickupColumns.Length; i++)
		{
			spawnsWithoutStatue++;
			pickupColumns[i].transform.position = gameSpline.GetPositionOnSpline(columnEverySplinePos * spawnedColumns);

			if(spawnsWithoutStatue >= statueEveryRColumns)
			{
				pickupColumns[i].Spawn(true);
				spawnsWithoutStatue -= statueEveryRColumns;
			}
			else
			{
				pickupColumns[i].Spawn(false);
			}
			columnQueue.Enqueue(pickupColumns[i]);
			spawnedColumns++;
		}
	}

	public void Deinitialize()
	{
		while(columnQueue.Count > 0)
		{
			columnQueue.Dequeue().Despawn();
		}
	}

	public void TickController(float playerSplinePos)
	{
		// At most one column moves per call, so a large jump catches up over several frames;
		// nothing spawns once the lookahead passes the spline end.
		if(playerSplinePos + spawnOffset <= 1 && playerSplinePos + spawnOffset > spawnedColumns * columnEverySplinePos)
		{
			spawnsWithoutStatue ++;
			if(spawnsWithoutStatue >= statueEveryRColumns)
			{
				Step(true);
				spawnsWithoutStatue -= statueEveryRColumns;
			}
			else
			{
				Step(false);
			}
		}
	}

	public void Step(bool spawnStatue)
	{
		// Takes the oldest column, so Initialize must have filled the queue first.
		var col = columnQueue.Dequeue();
		col.Despawn();
		col.transform.position = gameSpline.GetPositionOnSpline(columnEverySplinePos * spawnedColumns);
		col.Spawn(spawnStatue);
		columnQueue.Enqueue(col);
		spawnedColumns++;
	}
}
