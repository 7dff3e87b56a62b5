using UnityEngine;

/// <summary>
/// Temple trap state shared by all temple modules: where the last trap stood and the five-slot
/// queue of traps whose coin is still to be shown. Cleared on each player reset.
/// </summary>
public class UNCTemplePistonShared : MonoBehaviour
{
	public static UNCTemplePistonShared instance;

	[HideInInspector]
	public Vector3 previousTrapPosition;
	[HideInInspector]
	public UNCTemplePistonTrap trapCoinInQueue0;
	[HideInInspector]
	public UNCTemplePistonTrap trapCoinInQueue1;
	[HideInInspector]
	public UNCTemplePistonTrap trapCoinInQueue2;
	[HideInInspector]
	public UNCTemplePistonTrap trapCoinInQueue3;
	[HideInInspector]
	public UNCTemplePistonTrap trapCoinInQueue4;
	[HideInInspector]
	public int coinsToSkip;
	/// <summary>
	/// Local position of a shown coin; x is the lane, set with each trap.
	/// </summary>
	public Vector3 coinOffset;

	void Awake()
	{
		if(instance != null)
		{
			Destroy(this);
			return;
		}

		instance = this;

		UNCGame.onPlayerReset += PlayerReset;
	}

	void OnDestroy()
	{
		UNCGame.onPlayerReset -= PlayerReset;
	}

	/// <summary>
	/// The previous trap is put far away, so the first trap of a run is never held back by it.
	/// </summary>
	void PlayerReset()
	{
		previousTrapPosition = Vector3.one * float.MaxValue;
		trapCoinInQueue0 = null;
		trapCoinInQueue1 = null;
		trapCoinInQueue2 = null;
		trapCoinInQueue3 = null;
		trapCoinInQueue4 = null;
		coinsToSkip = 0;
	}
}
