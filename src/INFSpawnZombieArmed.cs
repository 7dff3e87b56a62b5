/*
 * Runs the base spawn, then, if an object was spawned and has an INFZombieArmed, passes it this
 * spawner's spot distance, shots and cooldown.
 */
using UnityEngine;

public class INFSpawnZombieArmed : INFSpawn {

	[SerializeField]
	private int shots;
	[SerializeField]
	private float cooldown;
	[SerializeField]
	private float spotDistance;

	public override void Spawn ()
	{
		base.Spawn ();

		if (mSpawned)
		{
			INFZombieArmed zombie = mSpawned.GetComponent<INFZombieArmed>();

			if(zombie)
			{
				zombie.Setup(spotDistance, shots, cooldown);
			}
		}
	}
	
	void OnDrawGizmos()
	{
		// Marks the spawn point with a wire sphere of radius 1.15.
		Gizmos.DrawWireSphere(transform.position, 1.15f);
	}
}
