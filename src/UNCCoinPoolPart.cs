using UnityEngine;

/// <summary>
/// Holder for a pooled coin's parts. poolPosition is its resting spot under the pool.
/// </summary>
public class UNCCoinPoolPart : MonoBehaviour
{
	public ParticleSystem myParticleSystem;
	public Renderer visual;
	public Animation visualAnimation;
	public Vector3 poolPosition;
}
