using UnityEngine;
using System.Collections;

/// <summary>
/// A wait counted in real time, so it ends on time while Time.timeScale is 0 (pause, game over) or
/// slowed. The routine runs on host; yield the returned Coroutine to wait for it.
/// </summary>
public static class FrameRateIndependentWait
{
	/// <summary>
	/// Zero or negative seconds end at the next frame.
	/// </summary>
	public static Coroutine FPSIndependentWaitForSeconds( float seconds, MonoBehaviour host )
	{
		return host.StartCoroutine( WaitRoutine( seconds ) );
	}
	
	private static IEnumerator WaitRoutine( float seconds )
	{
		float endTime = Time.realtimeSinceStartup + seconds;
		while( Time.realtimeSinceStartup < endTime )
		{
			yield return null;
		}
	}
}
