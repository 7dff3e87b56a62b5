/*
 * A collectible placed at a spot given by the spawner. On trigger contact it adds score through
 * LBPKTimeManager, plays its sound, hides itself, and runs a particle burst until no particles
 * remain.
 */
using UnityEngine;

public class LBPKCZ2PickupScore : MonoBehaviour
{
	public Collider pickupCollider;
	public Renderer[] renderers;
	public ParticleSystem effectParticle;

	public string audioID = "TimePickup";

	public float scoreToAdd = 1;

	public bool isEnabled { get; private set; }

	void Awake()
	{
		LBPKCZ2Game.onInitialize += Initialize;
		LBPKCZ2Game.onDeinitialize += Deinitialize;
	}

	void OnDestroy()
	{
		LBPKCZ2Game.onInitialize -= Initialize;
		LBPKCZ2Game.onDeinitialize -= Deinitialize;
	}

	void Initialize()
	{
	}

	void Deinitialize()
	{
	}

	void OnTriggerEnter()
	{
		LBPKTimeManager.instance.AddScoreCombo(scoreToAdd);
		AudioManager.instance.Play(audioID);

		SetDisabled();
		StartCoroutine(ParticleRoutine());
	}

	System.Collections.IEnumerator ParticleRoutine()
	{
		effectParticle.Play();
		// Waits one frame so particleCount is read only after the burst has had a chance to emit.
		yield return null;
		while (effectParticle.particleCount > 0)
		{
			yield return null;
		}
		effectParticle.Stop();
	}

	public void SetEnabled(Vector2 spawnPosition)
	{
		// The 2D spawn point maps x to local x and y to local z, with local y held at 0.
		transform.localPosition = new Vector3(spawnPosition.x, 0, spawnPosition.y);
		SetEnabled();
	}

	public void SetEnabled()
	{
		
		isEnabled = true;
		pickupCollider.enabled = true;
		foreach (var a in renderers)
		{
			a.enabled = true;
		}
	}

	public void SetDisabled()
	{
		isEnabled = false;
		pickupCollider.enabled = false;
		foreach (var a in renderers)
		{
			a.enabled = false;
		}
	}
}
