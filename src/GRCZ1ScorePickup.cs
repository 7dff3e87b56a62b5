/*
 * A score pickup. On its first contact while enabled, it plays its sound, emits its particles,
 * adds scoreValue to the combo, counts toward the CZ1 pickup achievement, and returns to its pool.
 */
using UnityEngine;

public class GRCZ1ScorePickup : GRDynamicObjectNontargeted {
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

		GRAchievementHandler.instance.IncrementCZ1PickupAchievement();

		base.PickedUp();
	}
}
