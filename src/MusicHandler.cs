using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the scene's music on two looping sources and cross-fades between them in real time, so
/// fades also run while the game is paused.
/// </summary>
public class MusicHandler : MonoBehaviour
{
	public static MusicHandler instance;
	
	private AudioSource currentSource;
	private AudioSource fadingSource;
	
	void Awake()
	{
		instance = this;
		currentSource = CreateSource();
		fadingSource = CreateSource();
	}
	
	void OnDestroy()
	{
		if( instance == this )
		{
			instance = null;
		}
	}
	
	private AudioSource CreateSource()
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.loop = true;
		source.playOnAwake = false;
		return source;
	}
	
	/// <summary>
	/// The playing music fades out over fadeOut seconds while clip fades in over fadeIn seconds up
	/// to volume, starting startTime seconds into the clip. A null clip only fades out. A fade of 0
	/// is a cut. Music still fading out from an earlier call stops at once.
	/// </summary>
	public void Play( AudioClip clip, float fadeOut, float fadeIn, float volume = 1f, float startTime = 0f )
	{
		StopAllCoroutines();
		fadingSource.Stop();
		
		AudioSource previous = currentSource;
		currentSource = fadingSource;
		fadingSource = previous;
		
		if( fadingSource.isPlaying )
		{
			StartCoroutine( FadeRoutine( fadingSource, 0f, fadeOut ) );
		}
		
		if( clip != null )
		{
			currentSource.clip = clip;
			currentSource.volume = 0f;
			currentSource.Play();
			currentSource.time = startTime;
			StartCoroutine( FadeRoutine( currentSource, volume, fadeIn ) );
		}
	}
	
	/// <summary>
	/// A source faded to 0 is stopped.
	/// </summary>
	private IEnumerator FadeRoutine( AudioSource source, float targetVolume, float duration )
	{
		float startVolume = source.volume;
		float startTime = Time.realtimeSinceStartup;
		float t = 0f;
		
		while( t < 1f )
		{
			t = duration > 0f ? Mathf.Clamp01( ( Time.realtimeSinceStartup - startTime ) / duration ) : 1f;
			source.volume = Mathf.Lerp( startVolume, targetVolume, t );
			if( t < 1f )
			{
				yield return null;
			}
		}
		
		if( targetVolume <= 0f )
		{
			source.Stop();
		}
	}
}
