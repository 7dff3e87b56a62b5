using UnityEngine;

/// <summary>
/// A sound effect made of one or more AudioSources on this object or under it. Subclasses choose
/// which source a Play plays. A looping source that is already playing is left playing, so a loop
/// can be asked for every frame.
/// </summary>
public abstract class BaseSFX : MonoBehaviour
{
	public AudioSource[] sfxAudioSources;
	
	/// <summary>
	/// Returns how long the sound that plays lasts, in seconds.
	/// </summary>
	public abstract float Play();
	
	/// <summary>
	/// Plays the sound from that world position.
	/// </summary>
	public float Play( Vector3 position )
	{
		transform.position = position;
		return Play();
	}
	
	public void Stop()
	{
		foreach( AudioSource source in sfxAudioSources )
		{
			source.Stop();
		}
	}
	
	protected float PlaySource( AudioSource source )
	{
		if( !( source.loop && source.isPlaying ) )
		{
			source.Play();
		}
		return source.clip != null ? source.clip.length / Mathf.Abs( source.pitch ) : 0f;
	}
}
