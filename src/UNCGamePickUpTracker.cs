using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Counts pickups taken in a row. Pickups are enqueued in the order they are laid out; taking one
/// that is not at the head of the queue breaks the row.
/// </summary>
[System.Serializable]
public class UNCGamePickUpTracker
{
	public IncrementalAchievement achievement;

	private List<UNCPickUp> queue = new List<UNCPickUp>();

	public void Enqueue(UNCPickUp pickUp)
	{
		queue.Add(pickUp);
	}

	public bool Contains(UNCPickUp pickUp)
	{
		return queue.Contains(pickUp);
	}

	public bool IsNextInQueue(UNCPickUp pickUp)
	{
		return queue.Count > 0 && queue[0] == pickUp;
	}

	/// <summary>
	/// Drops every pickup up to and including the one taken, so the ones skipped over no longer
	/// count.
	/// </summary>
	public void DequeueToPickup(UNCPickUp pickUp)
	{
		int index = queue.IndexOf(pickUp);
		if(index >= 0)
		{
			queue.RemoveRange(0, index + 1);
		}
	}

	public void Clear()
	{
		queue.Clear();
	}
}
