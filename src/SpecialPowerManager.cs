using UnityEngine;

/// <summary>
/// The special-power meter of a game scene. Kills and pickups fill it; a full meter can be spent
/// once to start a bonus minigame. Spending blocks the meter until the game unblocks it on its
/// return from the minigame, and a dying player blocks it too: while blocked it still fills but
/// cannot be spent.
/// </summary>
public class SpecialPowerManager : MonoBehaviour
{
	public delegate void SpecialPowerHandler();
	
	public static event SpecialPowerHandler onSpecialFull;
	public static event SpecialPowerHandler onSpecialDepleted;
	public static event SpecialPowerHandler onSpecialUsed;
	
	public static SpecialPowerManager instance;
	
	/// <summary>
	/// The power that fills the meter; each kill or pickup adds its own value.
	/// </summary>
	public int maxSpecialPower = 10;
	
	private int specialPower;
	private bool isBlocked;
	
	public bool specialPowerFull
	{
		get { return specialPower >= maxSpecialPower; }
	}
	
	void Awake()
	{
		instance = this;
	}
	
	void OnDestroy()
	{
		if( instance == this )
		{
			instance = null;
		}
	}
	
	/// <summary>
	/// onSpecialFull is raised once, by the addition that fills the meter.
	/// </summary>
	public void AddSpecialPower( int power )
	{
		if( specialPowerFull )
		{
			return;
		}
		
		specialPower = Mathf.Min( specialPower + power, maxSpecialPower );
		
		if( specialPowerFull && onSpecialFull != null )
		{
			onSpecialFull();
		}
	}
	
	/// <summary>
	/// Spends a full meter and blocks it. False, with nothing spent, when the meter is not full or
	/// is blocked.
	/// </summary>
	public bool UseSpecialPower()
	{
		if( isBlocked || !specialPowerFull )
		{
			return false;
		}
		
		specialPower = 0;
		isBlocked = true;
		
		if( onSpecialUsed != null )
		{
			onSpecialUsed();
		}
		return true;
	}
	
	public void BlockSpecialPower()
	{
		isBlocked = true;
	}
	
	public void UnBlockSpecialPower()
	{
		isBlocked = false;
	}
	
	/// <summary>
	/// Empties the meter without spending it, e.g. when a minigame is started directly.
	/// </summary>
	public void ResetSpecialPower()
	{
		specialPower = 0;
		
		if( onSpecialDepleted != null )
		{
			onSpecialDepleted();
		}
	}
}
