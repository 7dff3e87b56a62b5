/*
 * Holds what a pooled statue lends to a coin and the spot it rests at in the pool.
 */
using UnityEngine;

public class UNCStatuePoolPart : MonoBehaviour
{
	public bool uncheckToSaveAutomatedChanges;
	public ParticleSystem myParticleSystem;
	public Renderer visual;
	public Animation visualAnimation;
	public Vector3 poolPosition;
}
