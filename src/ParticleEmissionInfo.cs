using UnityEngine;

/// <summary>
/// A burst of particles set in the inspector: emissionRate particles emitted from particleSystem at once.
/// </summary>
[System.Serializable]
public class ParticleEmissionInfo
{
	public ParticleSystem particleSystem;
	public int emissionRate;
}
