/*
 * An enemy the player either kicks to death or dies on, depending on the player's direction of
 * movement at contact. ActivatePickup revives it from the pool. PickedUp(Collider) decides the
 * outcome once per activation through killed. A kill hides the enemy, plays effects, and returns
 * it to the pool after the death clip's length.
 */
using System.Collections;
using UnityEngine;

public class GRKickableEnemy : GRDynamicObjectTargeted {
	[SerializeField]
	ParticleSystem explosion;
	[SerializeField]
	ParticleSystem gibs;

	/// <summary>
	/// The minimum dot product between a kill vector and the player's local movement direction for
	/// a kick to count.
	/// </summary>
	public float killThreshold = 0.5f;

	public Vector3[] killVectors;

	public Animation enemyAnimation;

	public ParticleEmissionInfo[] pickupParticles;

	public string idleAnimation = "walk";
	public string deathAnimation = "death";

	float deathAnimationLength;

	public int killSpecialPowerValue = 1;

	public string killAudioID = "NeviSmallCoreHit";
	public string playerDieAudioID = "NeviDeath";

	public bool killed { get; private set; }

	void Start() {
		// Starts as killed so that contact is ignored until ActivatePickup arms it. An enemy made
		// when the pool grows is armed before its Start, and stays armed.
		killed = !isEnabled;
		
		if(enemyAnimation != null) {
			deathAnimationLength = enemyAnimation.GetClip(deathAnimation).length;
		}
	}

	public override void ActivatePickup (Vector3 targetPosition, Quaternion targetRotation) {
		foreach(Renderer rend in renderers) {
			rend.enabled = true;
		}

		killed = false;

		if(explosion != null) {
			explosion.Stop();
		}

		if(gibs != null) {
			gibs.Stop();
		}

		if(enemyAnimation != null) {
			enemyAnimation.Play(idleAnimation);
		}

		base.ActivatePickup(targetPosition, targetRotation);
	}

	public override void PickedUp (Collider other) {
		if(killed) { return; }

		killed = true;

		if(explosion != null) {
			explosion.Play();
		}

		// The touching collider must have a rigidbody. The direction is taken in the enemy's local
		// space, so killVectors turn with the enemy.
		Vector3 currentForce = transform.InverseTransformDirection(other.rigidbody.velocity.normalized);

		foreach(Vector3 killVec in killVectors) {
			// Example: with killVector (0,0,1) and threshold 0.5, moving 45 degrees off it gives
			// about 0.71, which is a kill; moving sideways gives 0, so the player dies.
			if(Vector3.Dot(killVec, currentForce) > killThreshold) {
				SpecialPowerManager.instance.AddSpecialPower(killSpecialPowerValue);
				GRAchievementHandler.instance.IncrementDestroyNeviAchievement();
				GRAchievementHandler.instance.IncrementDestroyNeviChallengeAchivement();
				AudioManager.instance.Play(killAudioID);

				StartCoroutine(DeadRoutine(other));

				GRPlayerAnimationController playerAnimController = other.GetComponent<GRPlayerAnimationController>();

				if(playerAnimController != null) {
					playerAnimController.PlaySpecialPickupParticles();
				}

				return;
			}
		}

		// No vector matched, so the player dies. killed stays true, and later contacts are ignored
		// until the enemy is reactivated.
		AudioManager.instance.Play(playerDieAudioID);

		if(enemyAnimation != null) {
			enemyAnimation.CrossFade(deathAnimation, 0.1f);
			enemyAnimation.CrossFadeQueued(idleAnimation, 0.3f);
		}

		SendMessageUpwards("Kill");
	}

	IEnumerator DeadRoutine (Collider other) {
		if(gibs != null) {
			gibs.Play();
		}

		foreach(Renderer rend in renderers) {
			rend.enabled = false;
		}

		foreach(ParticleEmissionInfo particleInfo in pickupParticles) {
			particleInfo.particleSystem.Emit(particleInfo.emissionRate);
		}

		if(enemyAnimation != null) {
			yield return new WaitForSeconds(deathAnimationLength);
		}

		base.PickedUp(other);
	}
}
