using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the scene's sound effects by ID: each BaseSFX under this object, active or not, is known
/// by its object's name. 3D sounds that move with the action are parented under audioParent3d.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;
	
	public Transform audioParent3d;
	
	private Dictionary<string, BaseSFX> sounds = new Dictionary<string, BaseSFX>();
	
	void Awake()
	{
		instance = this;
		foreach( BaseSFX sfx in GetComponentsInChildren<BaseSFX>( true ) )
		{
			sounds[sfx.name] = sfx;
		}
	}
	
	void OnDestroy()
	{
		if( instance == this )
		{
			instance = null;
		}
	}
	
	/// <summary>
	/// Returns the sound's length in seconds; an unknown ID logs a warning and returns 0.
	/// </summary>
	public float Play( string id )
	{
		BaseSFX sfx = Find( id );
		return sfx != null ? sfx.Play() : 0f;
	}
	
	public void Stop( string id )
	{
		BaseSFX sfx = Find( id );
		if( sfx != null )
		{
			sfx.Stop();
		}
	}
	
	private BaseSFX Find( string id )
	{
		BaseSFX sfx;
		if( id == null || !sounds.TryGetValue( id, out sfx ) )
		{
			Debug.LogWarning( "AudioManager: no sound " + id );
			return null;
		}
		return sfx;
	}
}
