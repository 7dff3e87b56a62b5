/*
 * A score pickup. On its first contact while enabled, it plays its sound, emits its particles,
 * adds scoreValue to the combo, and returns to its pool.
 */
using UnityEngine;

public class GRScorePickup : GRDynamicObjectNontargeted {
	public string audioID;

	public ParticleEmissionInfo[] pickupParticles;

	public float scoreValue = 100;

	public override void PickedUp () {
		if(!isEnabled) { return; }

		if(!string.IsNullOrEmpty(audioID)) {
			AudioManager.instance.Play(audioID);
		}

		foreach(ParticleEmissionInfo particleInfo in pickupParticles) {
			particleInfo.particleSystem.Emit(particleInfo.emissionRate);
		}

		GRScoreManager.instance.AddScoreCombo(scoreValue);
		
		base.PickedUp();
	}
}
