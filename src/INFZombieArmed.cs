/*
 * Makes a pooled zombie that turns toward the player and fires a burst of rockets once the player
 * comes close. Setup stores the range, shot count and cooldown, caches the player transform as the
 * target and starts the idle animation. Each frame, Update turns the zombie toward the target and
 * checks the distance until the player is spotted, then starts ShootRoutine. That coroutine takes
 * rockets from a named pool, launches them at the target and waits out the cooldown between shots.
 * MyReset clears the spotted flag so a reused instance can detect the player again.
 */
using UnityEngine;
using System.Collections;

public class INFZombieArmed : MonoBehaviour {
	
	//REFERENCES
	[SerializeField] private Animation zombieAnimation;
	[SerializeField] private string zombieIdleName;
	[SerializeField] private string zombieShootName;
	[SerializeField] private INFPoolObject poolLink;
	[SerializeField] private Transform lookFrom;
	[SerializeField] private LayerMask raycastLayers;
	[SerializeField] private Transform fireFrom;
	[SerializeField] private string rocketPoolName;
	[SerializeField] private ParticleSystem muzzleFlare;
	
	private float cooldown;
	private float cooldownTimer;
	private int shots;
	private Transform target;
	private float spotDistance;
	private INFPool rocketPool;

	/// <summary>
	/// Stays set after the first sighting, so ShootRoutine starts only once per reset.
	/// </summary>
	private bool spottedTarget;	
	
	// --------------------------------------------------------------------------------------------
	// SETUP
	// --------------------------------------------------------------------------------------------	
	public void Setup(float spotDistance, int shots, float cooldown)
	{
		
		this.cooldown = cooldown;
		this.shots = shots;
		target = INFGameVariables.instance.playerTransform;
		this.spotDistance = spotDistance;

        if (zombieAnimation != null)
		{
			zombieAnimation.Play(zombieIdleName);
		}
		
	}
	
	
	// --------------------------------------------------------------------------------------------
	// UPDATE
	// --------------------------------------------------------------------------------------------
	private void Update () {
		
		// Instances parked in the pool skip aiming and detection.
		if (!poolLink.inUse)
		{
			return;
		}
		transform.LookAt(target.position);
		if (!spottedTarget)
		{
			CheckForTarget();
		}
	}
	// --------------------------------------------------------------------------------------------	
	private void CheckForTarget()
	{
		if (Vector3.Distance(lookFrom.position, target.position) <= spotDistance)
		{
			spottedTarget = true;
			StartCoroutine(ShootRoutine());
		}
	}
	// --------------------------------------------------------------------------------------------	
	
	private IEnumerator ShootRoutine()
	{
		bool shooting = true;
		int fired = 0;
		while (shooting)
		{
			if (rocketPool == null)
			{
				// The pool is looked up on the first pass and then cached; while it is null, the
				// lookup is tried again on every shot.
				rocketPool = INFPoolManager.instance.GetPool(rocketPoolName);	
			}
			if (rocketPool != null)
			{
				INFPoolObject pObj = rocketPool.Withdraw();
				if (pObj != null)
				{
					INFRocket rocket = pObj.GetComponent<INFRocket>();
					if (rocket)
					{
						rocket.Throw(fireFrom.position, target, gameObject);
					}
				}
			}
			
			zombieAnimation.CrossFade(zombieShootName);
			zombieAnimation.CrossFadeQueued(zombieIdleName);
			muzzleFlare.Play();
			
			fired++;
			// Needs an exact match: shots = 3 stops after the third rocket, while shots of 0 or
			// less never match, so firing goes on.
			if (fired == shots)
			{
				shooting = false;
			}
			// The cooldown also runs after the last shot, so 3 shots with a cooldown of 2 take
			// about 6 seconds.
			cooldownTimer = cooldown;
			while (cooldownTimer > 0)
			{
				cooldownTimer -= Time.deltaTime;
				yield return null;
			}
		}
	}

    public void MyReset()
    {
        // Clearing the flag lets Update detect the player again and start a new burst.
        spottedTarget = false;

        if (zombieAnimation != null)
            zombieAnimation.Stop();
    }
}
