/*
 * Editor context-menu tools over the RandomSFX and EscalatingSFX components under this object: one
 * fills their audio source arrays, and the other logs sources whose names differ from their clips.
 */
using UnityEngine;

public class UNCAudioHelper : MonoBehaviour 
{
	[ContextMenu("Check if name == clip name")]
	void CheckNames()
	{
		RandomSFX[] randomSFXs = GetComponentsInChildren<RandomSFX>();
		foreach(RandomSFX randomSFX in randomSFXs)
		{
			foreach(AudioSource source in randomSFX.sfxAudioSources)
			{
				// source.name is the name of the GameObject holding the source, so each mismatch
				// is reported by object name and clip name.
				if(source.name != source.clip.name)
				{
					Debug.Log(source.name + " != " + source.clip.name);
				}
			}
		}

		EscalatingSFX[] escalatingSFXs = GetComponentsInChildren<EscalatingSFX>();
		foreach(EscalatingSFX escalatingSFX in escalatingSFXs)
		{
			foreach(AudioSource source in escalatingSFX.sfxAudioSources)
			{
				if(source.name != source.clip.name)
				{
					Debug.Log(source.name + " != " + source.clip.name);
				}
			}
		}
	}

	[ContextMenu("Find audioSources")]
	void FindAudioSources()
	{
		RandomSFX[] randomSFXs = GetComponentsInChildren<RandomSFX>();
		foreach(RandomSFX randomSFX in randomSFXs)
		{
			// GetComponentsInChildren also searches the component's own GameObject, so a source
			// placed on it is included.
			randomSFX.sfxAudioSources = randomSFX.GetComponentsInChildren<AudioSource>();
		}

		EscalatingSFX[] escalatingSFXs = GetComponentsInChildren<EscalatingSFX>();
		foreach(EscalatingSFX escalatingSFX in escalatingSFXs)
		{
			escalatingSFX.sfxAudioSources = escalatingSFX.GetComponentsInChildren<AudioSource>();
		}
	}
}
