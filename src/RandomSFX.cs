using UnityEngine;

/// <summary>
/// Plays one of its sources, picked at random on each Play.
/// </summary>
public class RandomSFX : BaseSFX
{
	public override float Play()
	{
		if( sfxAudioSources.Length == 0 )
		{
			return 0f;
		}
		return PlaySource( sfxAudioSources[Random.Range( 0, sfxAudioSources.Length )] );
	}
}
