using UnityEngine;

/// <summary>
/// Marks where a temple module takes a trap from the pool. The trap follows the spawn until it is
/// returned.
/// </summary>
public class UNCTemplePistonTrapSpawn : MonoBehaviour
{
	public bool canBeChosen = true;

	[HideInInspector]
	public UNCTemplePistonTrap spawned;

	/// <summary>
	/// Returns null when the pool is out of traps.
	/// </summary>
	public UNCTemplePistonTrap Spawn()
	{
		if(spawned != null)
		{
			Despawn();
		}

		spawned = UNCTemplePistonTrapPool.instance.GetTemplePistonTrap(transform);

		if(spawned != null)
		{
			spawned.canBeChosen = canBeChosen;
		}
		return spawned;
	}

	public void Despawn()
	{
		UNCTemplePistonTrapPool.instance.ReturnTemplePistonTrap(spawned);
		spawned = null;
	}
}
