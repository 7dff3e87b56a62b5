/*
 * Steers the kart away from walls and handles what it hits. Each physics step while grounded, a
 * capsule cast ahead finds surfaces in the avoidance layers and turns the surface normal into a
 * signed turn-rate change for the car controller. Character-controller hits branch on tag. Rails
 * nudge the kart off and steer it the same way, lethal surfaces send Kill up the hierarchy, and
 * other objects that carry an LBPKObstacle are knocked away in proportion to speed. It also emits
 * pickup particle bursts on request and draws the cast volume as editor gizmos.
 */
using UnityEngine;

public class LBPKBodyCollisionController : MonoBehaviour
{
	public float collisionFactor = 0.6f;
	public float avoidanceCollisionFactor = 0.6f;
	public float avoidanceRadius = 0.5f;
	public float avoidanceHeight = 1f;
	public float avoidanceLength = 7f;
	public float avoidanceStrength = 100f;
	public float minMoveLength = 0.1f;
	public float maxMoveLength = 200f;
	public float capsuleCastHeightOffset = 0.32f;
	public string collisionAudioID = "Collision";

	public LBPKCarController carController;

	public AnimationCurve avoidanceCurve;

	public float pushPower;
	public LayerMask avoidanceLayers;

	public ParticleEmissionInfo[] scorePickupParticleSystems;
	public ParticleEmissionInfo[] specialPickupParticleSystems;

	RaycastHit hit;

	void FixedUpdate()
	{
		// Upward tilt is kept, but a downward-pointing forward is flattened to y = 0, so on a
		// downslope the cast runs level instead of into the ground.
		Vector3 castDir = new Vector3(transform.forward.x, transform.forward.y < 0f ? 0f : transform.forward.y, transform.forward.z);

		// The capsule's two end centres sit avoidanceHeight to either side along the kart's right
		// axis, raised by capsuleCastHeightOffset, so the capsule lies across the kart and is
		// swept forward up to avoidanceLength; the grounded check runs first and skips the cast
		// when airborne.
		if (carController.isGrounded && Physics.CapsuleCast(transform.position - transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset),
		    transform.position + transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset),
		    avoidanceRadius,
		    castDir,
		    out hit,
		    avoidanceLength,
		    avoidanceLayers))
		{
			// Only the horizontal part of the normal is used, so a sloped wall steers the same as
			// a vertical one.
			Vector3 dir = new Vector3(hit.normal.x, 0f, hit.normal.z).normalized;
			// dot is positive when the wall's normal points toward the kart's right. Example: dot
			// 0.25 gives dotSub 0.75 and a positive curve(0.75)*avoidanceStrength, while dot -0.25
			// gives the same size with a negative sign. A normal facing straight back at the kart
			// (dot 0) gives the full 1 and a negative sign, and a normal along right (dot 1) gives
			// 0.
			float dot = Vector3.Dot(transform.right, dir);
			float dotSub = -(dot < 0 ? dot + 1f : dot - 1f);					// The dot product is ajusted by negative one in a specific direction.
			dotSub = (avoidanceCurve.Evaluate(Mathf.Abs(dotSub)) * avoidanceStrength) * (dot > 0 ? 1 : -1); // Evaluate the curve at the value.

			carController.HandleTurnRateModification(dotSub, avoidanceCollisionFactor);

			// The sound plays on every physics step in which the cast hits, not once per approach.
			AudioManager.instance.Play(collisionAudioID);
		}
	}

	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if (hit.collider.CompareTag("LBPK Rail"))
		{

			// Contacts while moving steeply downward or against a face whose normal points mostly
			// up, such as a rail's top, are ignored, so landing on a rail neither pushes nor
			// steers the kart.
			if (hit.moveDirection.y < -0.3 || hit.normal.y > 0.5f) { return; }

			Vector3 dir = new Vector3(hit.normal.x, 0f, hit.normal.z).normalized;

			// This 0.01-unit move along the flattened normal happens even when airborne; only the
			// steering below needs the kart grounded.
			hit.controller.Move(dir * 0.01f);

			if (carController.isGrounded)
			{
				float dot = Vector3.Dot(transform.right, dir);
				float dotSub = -(dot < 0 ? dot + 1f : dot - 1f);					// The dot product is ajusted by negative one in a specific direction.
				dotSub = (avoidanceCurve.Evaluate(Mathf.Abs(dotSub)) * avoidanceStrength) * (dot > 0 ? 1 : -1); // Evaluate the curve at the value.
				carController.HandleTurnRateModification(dotSub, avoidanceCollisionFactor);

				AudioManager.instance.Play(collisionAudioID);
			}
		}
		else if (hit.collider.CompareTag("LBPK Lethal"))
		{
			// SendMessageUpwards calls Kill on this GameObject and each parent; with its default
			// options, Unity logs an error if nothing receives it.
			SendMessageUpwards("Kill");
		}
		else
		{
			// Untagged colliders without an LBPKObstacle component are ignored.
			LBPKObstacle obstacle = hit.collider.GetComponent<LBPKObstacle>();
			if (obstacle == null) { return; }
			// Obstacles touched while moving steeply down, as when landing on them, are left
			// alone.
			if (hit.moveDirection.y < -0.3) { return; }
			// The push keeps the horizontal move direction with a fixed 0.4 lift, and speed is
			// clamped to minMoveLength..maxMoveLength. With the defaults, a velocity of 0 still
			// pushes with factor 0.1, and 500 is capped at 200.
			Vector3 pushDir = new Vector3(hit.moveDirection.x, 0.4f, hit.moveDirection.z);
			obstacle.LethalHit(pushDir * pushPower * Mathf.Clamp(carController.currentVelocity, minMoveLength, maxMoveLength));
			carController.HandleCollision(obstacle.obstacleCollisionFactor);
		}
	}

	/// <summary>
	/// ParticleSystem.Emit with a count emits that many particles at once, so each entry adds a
	/// burst of emissionRate particles instead of changing a rate.
	/// </summary>
	public void DoScoreParticle()
	{
		foreach (ParticleEmissionInfo info in scorePickupParticleSystems)
		{
			info.particleSystem.Emit(info.emissionRate);
		}
	}
	/// <summary>
	/// Same burst behaviour as DoScoreParticle, for the special pickup systems.
	/// </summary>
	public void DoSpecialParticle()
	{
		foreach (ParticleEmissionInfo info in specialPickupParticleSystems)
		{
			info.particleSystem.Emit(info.emissionRate);
		}
	}

	/// <summary>
	/// Editor-only while selected: draws the capsule at its start and at avoidanceLength ahead,
	/// each as end spheres plus edge lines along up and forward, and then two side lines joining
	/// start to end. Unlike FixedUpdate, it uses the unflattened transform.forward.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(transform.position - transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset), avoidanceRadius);
		Gizmos.DrawWireSphere(transform.position + transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset), avoidanceRadius);

		Gizmos.DrawLine(transform.position - transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) + (transform.up * avoidanceRadius),
		                transform.position + transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) + (transform.up * avoidanceRadius));
		Gizmos.DrawLine(transform.position - transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) - (transform.up * avoidanceRadius),
		                transform.position + transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) - (transform.up * avoidanceRadius));

		Gizmos.DrawLine(transform.position - transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) + (transform.forward * avoidanceRadius),
		                transform.position + transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) + (transform.forward * avoidanceRadius));
		Gizmos.DrawLine(transform.position - transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) - (transform.forward * avoidanceRadius),
		                transform.position + transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) - (transform.forward * avoidanceRadius));

		Gizmos.DrawWireSphere(transform.position - transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) + (transform.forward * avoidanceLength), avoidanceRadius);
		Gizmos.DrawWireSphere(transform.position + transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) + (transform.forward * avoidanceLength), avoidanceRadius);

		Gizmos.DrawLine(transform.position - transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) + (transform.up * avoidanceRadius) + (transform.forward * avoidanceLength),
		                transform.position + transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) + (transform.up * avoidanceRadius) + (transform.forward * avoidanceLength));
		Gizmos.DrawLine(transform.position - transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) - (transform.up * avoidanceRadius) + (transform.forward * avoidanceLength),
		                transform.position + transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) - (transform.up * avoidanceRadius) + (transform.forward * avoidanceLength));

		Gizmos.DrawLine(transform.position - transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) + (transform.forward * avoidanceRadius) + (transform.forward * avoidanceLength),
		                transform.position + transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) + (transform.forward * avoidanceRadius) + (transform.forward * avoidanceLength));
		Gizmos.DrawLine(transform.position - transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) - (transform.forward * avoidanceRadius) + (transform.forward * avoidanceLength),
		                transform.position + transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) - (transform.forward * avoidanceRadius) + (transform.forward * avoidanceLength));

		// Side lines run along the outer edges, one radius beyond each end centre along the right
		// axis.
		Gizmos.DrawLine(transform.position - transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) - (transform.right * avoidanceRadius),
		                transform.position - transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) + (transform.forward * avoidanceLength) - (transform.right * avoidanceRadius));
		Gizmos.DrawLine(transform.position + transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) + (transform.right * avoidanceRadius),
		                transform.position + transform.right * avoidanceHeight + (transform.up * capsuleCastHeightOffset) + (transform.forward * avoidanceLength) + (transform.right * avoidanceRadius));
	}
}
