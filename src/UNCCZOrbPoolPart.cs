using UnityEngine;

/// <summary>
/// Holder for a pooled orb's parts, the normal and the super look. poolPosition is its resting
/// spot under the pool.
/// </summary>
public class UNCCZOrbPoolPart : MonoBehaviour
{
	public ParticleSystem myParticleSystem;
	public ParticleSystem mySuperParticleSystem;
	public Renderer visual;
	public Renderer superVisual;
	public Animation visualAnimation;
	public Animation superAnimation;
	public GameObject superHalo;
	public Vector3 poolPosition;
}
