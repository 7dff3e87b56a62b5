using UnityEngine;

/// <summary>The AR camera is a device: this step plays its part.</summary>
static class ScanStep
{
	/// <summary>scan:IMAGE has the AR camera find that image target and lose any other; scan:none loses
	/// them all. Each active target tells its registered handlers of the change.</summary>
	[Step("scan")]
	static void Scan(string arg)
	{
		foreach (TrackableBehaviour target in Object.FindObjectsOfType<TrackableBehaviour>())
			target.OnTrackerUpdate(target.TrackableName == arg ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
		Engine.Step();
	}
}
