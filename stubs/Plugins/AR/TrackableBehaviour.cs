// Stand-in for the AR SDK's image targets: the camera finds nothing by itself; the example reports a found target.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Told when a trackable's tracking status changes.</summary>
public interface ITrackableEventHandler
{
	void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}

/// <summary>An image target the AR camera looks for; it tells its handlers whenever its status changes.</summary>
public class TrackableBehaviour : MonoBehaviour
{
	public enum Status
	{
		UNKNOWN,
		NOT_FOUND,
		DETECTED,
		TRACKED,
	}

	[SerializeField] string mTrackableName = "";

	Status mStatus = Status.UNKNOWN;
	readonly List<ITrackableEventHandler> mHandlers = new List<ITrackableEventHandler>();

	/// <summary>The image the target stands for (set by the scene).</summary>
	public string TrackableName { get { return mTrackableName; } set { mTrackableName = value; } }

	public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
	{
		if (!mHandlers.Contains(handler)) mHandlers.Add(handler);
	}

	public bool UnregisterTrackableEventHandler(ITrackableEventHandler handler)
	{
		return mHandlers.Remove(handler);
	}

	/// <summary>What the tracker reports each frame: a new status goes to every handler.</summary>
	public void OnTrackerUpdate(Status newStatus)
	{
		Status previous = mStatus;
		mStatus = newStatus;
		if (previous == newStatus) return;
		foreach (ITrackableEventHandler handler in mHandlers.ToArray()) handler.OnTrackableStateChanged(previous, newStatus);
	}
}
