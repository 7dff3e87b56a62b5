/*
 * Handles the car entering this opponent's trigger. If the car is boosting, the opponent is
 * knocked out for score; otherwise the car takes a hit. A knockout marks the controller dead at
 * once, launches a pooled ragdoll and a particle burst at this spot, and then respawns the
 * controller after respawnTime.
 */
using UnityEngine;
using System.Collections;

public class LBPKOpponentCollisionHandler : MonoBehaviour {
	public LBPKCarController carController;
	public LBPKOpponentController controller;
	public ParticleSystem deathParticle;
	public Transform deathParticleParent;
	public LBPKOpponentRagdoolPool ragdollPool;

	public float pointValue = 100f;
	public float respawnTime = 0.25f;
	public string tackleAudioID = "HoardTackle";
	public string collisionAudioID = "HoardCollision";

	private LBPKCarAnimationController carAnim;
	
	void Awake() {
		carAnim = carController.GetComponent<LBPKCarAnimationController>();
		// The particle is re-parented once here, and DieRoutine sets its world position at each
		// death.
		deathParticle.transform.parent = deathParticleParent;
		deathParticle.transform.localPosition = Vector3.zero;
	}
	
	void OnTriggerEnter() {
		// If the car has no animation controller, every contact takes the plain collision branch.
		// While boosting, an opponent that is already dead gives no second score.
		if (carAnim != null && carAnim.isBoosting) {
			if (!controller.isDead) {
				AudioManager.instance.Play(tackleAudioID);
				LBPKTimeManager.instance.AddScoreCombo(pointValue);
				LBPKAchievementHandler.instance.IncrementHoardBoostAchievement();
				Die();
			}
		}
		else {
			AudioManager.instance.Play(collisionAudioID);
			carController.HandleCollision(0.5f);
		}
	}
	
	private Coroutine Die() {
		controller.Die();
		return StartCoroutine(DieRoutine());
	}
	
	private IEnumerator DieRoutine() {
		// The ragdoll's forward axis is set to this opponent's up axis, and the pool launches it
		// along that forward axis.
		ragdollPool.SetRagdoll(transform.position, Quaternion.LookRotation(transform.up));
		deathParticle.transform.position = transform.position;
		deathParticle.Play();
		yield return new WaitForSeconds(respawnTime);
		controller.Respawn();
	}
}
