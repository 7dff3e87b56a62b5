using UnityEngine;

/// <summary>
/// Plays the particles while the special power is full. SetSuppressionState(true) keeps every
/// instance quiet, e.g. until the player has learned about the special.
/// </summary>
public class PlayParticleEffectOnSpecial : MonoBehaviour
{
	public ParticleSystem[] particles;

	private static bool suppressed;

	public static void SetSuppressionState(bool state)
	{
		suppressed = state;
	}

	void Awake()
	{
		SpecialPowerManager.onSpecialFull += SpecialFull;
		SpecialPowerManager.onSpecialUsed += StopParticles;
		SpecialPowerManager.onSpecialDepleted += StopParticles;
	}

	void OnDestroy()
	{
		SpecialPowerManager.onSpecialFull -= SpecialFull;
		SpecialPowerManager.onSpecialUsed -= StopParticles;
		SpecialPowerManager.onSpecialDepleted -= StopParticles;
	}

	void SpecialFull()
	{
		if(suppressed)
		{
			return;
		}

		foreach(ParticleSystem p in particles)
		{
			p.Play();
		}
	}

	void StopParticles()
	{
		foreach(ParticleSystem p in particles)
		{
			p.Stop();
		}
	}
}
