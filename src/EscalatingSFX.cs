using UnityEngine;

/// <summary>
/// Plays its sources in order, one step further on each Play, and stays on the last one. A Play
/// that comes more than resetTime seconds after the one before starts again at the first.
/// </summary>
public class EscalatingSFX : BaseSFX
{
	public float resetTime = 1f;
	
	private int nextIndex;
	private float lastPlayTime = float.NegativeInfinity;
	
	public override float Play()
	{
		if( sfxAudioSources.Length == 0 )
		{
			return 0f;
		}
		
		if( Time.time - lastPlayTime > resetTime )
		{
			nextIndex = 0;
		}
		lastPlayTime = Time.time;
		
		int index = nextIndex;
		nextIndex = Mathf.Min( nextIndex + 1, sfxAudioSources.Length - 1 );
		return PlaySource( sfxAudioSources[index] );
	}
}
