/*
 * A collectible placed by sampling a reference animation and then shifting it to one side. On any
 * trigger contact it adds score, plays its sound, hides itself and plays a particle burst.
 */
using UnityEngine;

public class LBPKCZ1PickupScore : MonoBehaviour
{
	public Collider pickupCollider;
	public Renderer[] renderers;
	public AnimationClip referenceAnimation;
	public ParticleSystem effectParticle;

	public string audioID = "TimePickup";

	public float scoreToAdd = 1;
	public float xOffset = 5;

	Vector3 pos = Vector3.zero;

	public bool isEnabled { get; private set; }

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
		// The one-frame wait gives the burst time to emit, so particleCount is not read before any
		// particle exists.
		yield return null;
		while (effectParticle.particleCount > 0)
		{
			yield return null;
		}
		effectParticle.Stop();
	}

	public void SetEnabled(float sampleTime, bool right)
	{
		// Poses the object at a fraction of the clip, e.g. 0.3 of a 2 s clip is 0.6 s, and keeps
		// that position as the anchor.
		gameObject.SampleAnimation(referenceAnimation, sampleTime * referenceAnimation.length);
		pos = transform.localPosition;
		SetEnabled(right);
	}

	public void SetEnabled(bool right)
	{
		transform.localPosition = pos + transform.up * (right ? xOffset : -xOffset);
		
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
