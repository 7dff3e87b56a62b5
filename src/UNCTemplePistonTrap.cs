/*
 * Runs a wall trap with two rows of pistons, a down row and an up row, each of which can block
 * some of three lanes across the track. SetupTrap spends a random budget of free slots on the two
 * rows. CloseTrap then starts the pistons and particles that match each row's layout, and
 * UpdatePistons is polled until all four pistons are done. While inUse, OnTriggerStay kills the
 * player if their x offset lies in a blocked lane of the up row while not rolling, or of the down
 * row while not jumping. ResetTrap clears the pistons and the one-hit latch for reuse.
 */
using System;
using System.Linq;
using UnityEngine;

public class UNCTemplePistonTrap : MonoBehaviour
{
	/// <summary>
	/// Checked by OnTriggerStay; while this is false, the trap never hits the player.
	/// </summary>
	public bool inUse;
	public GameObject trapObject;	
	public UNCPickUpCoin coin;
	public UNCPickUpCZ cz;
	/// <summary>
	/// Local position under the pool parent, set by the pool and restored when the trap is
	/// returned.
	/// </summary>
	public Vector3 poolPosition;
	
	public UNCGamePlayerTemple player;
	
	/// <summary>
	/// Trap effects
	/// </summary>
	[SerializeField] ParticleSystem particlesLeft;
	[SerializeField] ParticleSystem particlesRight;
	
	[SerializeField] int testFreeSlots;
	
	/// <summary>
	/// Editor menu action: copies canBeChosen onto the child spawn, zeroes its local transform,
	/// appends this trap's name to the spawn's name and moves the spawn up to this trap's parent.
	/// </summary>
	[ContextMenu("Copy to spawn")]
	void CopyToSpawn()
	{
		UNCTemplePistonTrapSpawn spawn = GetComponentInChildren<UNCTemplePistonTrapSpawn>();
		
		if (spawn == null)
		{
			Debug.Log(name + " missing spawn");
			return;
		}
		
		spawn.canBeChosen = canBeChosen;
		
		spawn.transform.localPosition = Vector3.zero;
		spawn.transform.localEulerAngles = Vector3.zero;
		spawn.name = spawn.name + name;
		spawn.transform.parent = transform.parent;
	}
	
	#region UPDATE_FUNKTIONS
	
	/// <summary>
	/// Updates the pistons.
	/// </summary>
	/// <returns><c>true</c>, if that pistons is at target in all directions, <c>false</c> otherwise.</returns>
	public bool UpdatePistons()
	{
		bool AllAtTarget = true;
		
		// Every piston is updated on each call, with no early stop; any piston that returns true
		// makes the result false.
		if (leftDownPiston.UpdatePiston())
		{
			AllAtTarget = false;
		}
		
		if (leftUpPiston.UpdatePiston())
		{
			AllAtTarget = false;
		}
		
		if (rightDownPiston.UpdatePiston())
		{
			AllAtTarget = false;
		}
		
		if (rightUpPiston.UpdatePiston())
		{
			AllAtTarget = false;
		}
		
		return AllAtTarget;
	}
	
	public void HideCoin() 
	{
		coin.Hide();
		cz.Hide();
	}
	
	private void OnTriggerStay()
	{		
		// hitPlayer latches after the first kill, so the player is killed only once until
		// ResetTrap.
		if (!inUse || hitPlayer)
		{
			return;
		}
		
		bool jumping = player.GetJumping();
		bool rolling = player.GetRolling();
		
		// The hit areas are measured in the player's x offset relative to the trap.
		float x = player.GetPositionX() - transform.position.x;

		// Rolling avoids the up row and jumping avoids the down row; the up row is checked first.
		if (!rolling && CheckHitOnLayout(x, upLayout))
		{
			hitPlayer = true;
			player.Die(true, "Wall Trap");
		}
		else if (!jumping && CheckHitOnLayout(x, downLayout))
		{
			hitPlayer = true;
			player.Die(true, "Wall Trap");
		}
	}
	#endregion
	
	#region HIT_AREA_DEFINITION
	[System.Serializable]
	public class HitArea
	{
		public float minHitX;
		public float maxHitX;
		
		public bool CheckHit(float playerX)
		{
			// Both ends of the range count as a hit.
			return playerX >= minHitX && playerX <= maxHitX;
		}
	}
	[SerializeField] HitArea leftHitArea;
	[SerializeField] HitArea middleHitArea;
	[SerializeField] HitArea rightHitArea;
	#endregion
	
	/// <summary>
	/// Says which of the left, middle and right lanes a row blocks: open blocks none and closed
	/// blocks all three.
	/// </summary>
	private enum rowLayout 
	{
		open,
		left,
		right,
		leftAndMiddle,
		leftAndRight,
		rightAndMiddle,
		closed,
	};
	private rowLayout downLayout;
	private rowLayout upLayout;
	
	void OnDrawGizmosSelected()
	{
		Vector3 pos = Vector3.zero;
		Vector3 ext = Vector3.zero;
		
		Gizmos.color = Color.red;
		pos = transform.position;
		// Each box is centred on the middle of its hit area in x and is as wide as the area, with
		// a fixed height of 3 and depth of 1. For minHitX -1 and maxHitX 1, it is centred on the
		// trap and 2 wide.
		pos.x += leftHitArea.minHitX + 0.5f * (leftHitArea.maxHitX - leftHitArea.minHitX);
		ext.x = leftHitArea.maxHitX - leftHitArea.minHitX;
		ext.y = 3;
		ext.z = 1;
		Gizmos.DrawWireCube(pos, ext);
		
		Gizmos.color = Color.green;
		pos = transform.position;
		pos.x += middleHitArea.minHitX + 0.5f * (middleHitArea.maxHitX - middleHitArea.minHitX);
		ext.x = middleHitArea.maxHitX - middleHitArea.minHitX;
		ext.y = 3;
		ext.z = 1;
		Gizmos.DrawWireCube(pos, ext);
		
		Gizmos.color = Color.blue;
		pos = transform.position;
		pos.x += rightHitArea.minHitX + 0.5f * (rightHitArea.maxHitX - rightHitArea.minHitX);
		ext.x = rightHitArea.maxHitX - rightHitArea.minHitX;
		ext.y = 3;
		ext.z = 1;
		Gizmos.DrawWireCube(pos, ext);
	}
	
	bool CheckHitOnLayout(float playerX, rowLayout layout)
	{
		switch(layout)
		{
			// closed hits anywhere, even outside all three areas; open and any unlisted value
			// never hit.
			case rowLayout.closed:
				return true;
			case rowLayout.left:
				return leftHitArea.CheckHit(playerX);
			case rowLayout.leftAndMiddle:
				return (leftHitArea.CheckHit(playerX) || middleHitArea.CheckHit(playerX) );
			case rowLayout.leftAndRight:
				return (leftHitArea.CheckHit(playerX) || rightHitArea.CheckHit(playerX) );
			case rowLayout.right:
				return rightHitArea.CheckHit(playerX);
			case rowLayout.rightAndMiddle:
				return (rightHitArea.CheckHit(playerX) || middleHitArea.CheckHit(playerX) );
			default:
				return false;
		}
	}
	
	[SerializeField] UNCTemplePiston leftDownPiston;
	[SerializeField] UNCTemplePiston leftUpPiston;
	[SerializeField] UNCTemplePiston rightDownPiston;
	[SerializeField] UNCTemplePiston rightUpPiston;
	
	bool hitPlayer;
	
	public void ResetTrap()
	{
		leftDownPiston.ResetPiston();
		leftUpPiston.ResetPiston();
		rightDownPiston.ResetPiston();
		rightUpPiston.ResetPiston();
		hitPlayer = false;
	}
	
	public bool canBeChosen = true;
	
	/// <summary>
	/// Randomly picks which row is chosen first. That row uses at least freeSlots minus 3 and at
	/// most 3 free slots, and the second row is offered whatever remains.
	/// </summary>
	public void SetupTrap(int freeSlots)
	{
		bool DownFirst = UnityEngine.Random.value > 0.5f;
		
		if (DownFirst)
		{
			// With freeSlots 4, the first row draws from Random.Range(1, 3), so 1 or 2. If it
			// draws 2, freeSlots drops to 2 and the second row draws Range(2, 2), which returns 2,
			// giving left or right.
			downLayout = ChooseRowState(ref freeSlots, Mathf.Clamp(freeSlots - 3, 0, 3), Mathf.Clamp(freeSlots, 0, 3));// Choose max 3 cube slots for the bottom
			upLayout = ChooseRowState(ref freeSlots, freeSlots, freeSlots);// Choose max all slots above
		}
		else
		{
			upLayout = ChooseRowState(ref freeSlots, Mathf.Clamp(freeSlots - 3, 0, 3), Mathf.Clamp(freeSlots, 0, 3));// Choose max 3 cube slots for top
			downLayout = ChooseRowState(ref freeSlots, freeSlots, freeSlots);// Choose max all slots below
		}
	}
	
	/// <summary>
	/// Closes the trap.
	/// </summary>
	public void CloseTrap()
	{
		// Plays the toggle sound at the trap, then starts the down row before the up row.
		UNCGameAudioManager.instance.sfxTempleTrapToggle.Play(transform.position);
		
		CloseDown();
		
		CloseUp();
	}
	
	
	/// <summary>
	/// Main trap part
	/// </summary>
	private void CloseDown()
	{
		// A single blocked side uses that side's piston at half, and a side plus the middle uses
		// that side's piston at outside. closed puts one side at outside and the other at half,
		// chosen at random. open has no case, so no piston moves.
		switch(downLayout)
		{
			case rowLayout.left:
				leftDownPiston.StartClosing(UNCTemplePiston.pistonState.half);
				particlesLeft.Play();
				break;
			case rowLayout.right:
				rightDownPiston.StartClosing(UNCTemplePiston.pistonState.half);
				particlesRight.Play();
				break;
			case rowLayout.leftAndMiddle:
				leftDownPiston.StartClosing(UNCTemplePiston.pistonState.outside);
				particlesLeft.Play();
				break;
			case rowLayout.leftAndRight:
				leftDownPiston.StartClosing(UNCTemplePiston.pistonState.half);
				rightDownPiston.StartClosing(UNCTemplePiston.pistonState.half);
				particlesLeft.Play();
				particlesRight.Play();
				break;
			case rowLayout.rightAndMiddle:
				rightDownPiston.StartClosing(UNCTemplePiston.pistonState.outside);
				particlesRight.Play();
				break;
			case rowLayout.closed:
				// Old fashion style
				if (UnityEngine.Random.value < 0.5f)
				{
					leftDownPiston.StartClosing(UNCTemplePiston.pistonState.outside);
					rightDownPiston.StartClosing(UNCTemplePiston.pistonState.half);
				}
				else
				{
					leftDownPiston.StartClosing(UNCTemplePiston.pistonState.half);
					rightDownPiston.StartClosing(UNCTemplePiston.pistonState.outside);
				}
				particlesLeft.Play();
				particlesRight.Play();
				
				break;
		}
		
		
	}
	/// <summary>
	/// 2:nd part
	/// </summary>
	private void CloseUp()
	{
		// Uses the same layout-to-piston mapping as the down row, applied to the up pistons.
		switch(upLayout)
		{
			case rowLayout.left:
				leftUpPiston.StartClosing(UNCTemplePiston.pistonState.half);
				particlesLeft.Play();
				break;
			case rowLayout.right:
				rightUpPiston.StartClosing(UNCTemplePiston.pistonState.half);
				particlesRight.Play();
				break;
			case rowLayout.leftAndMiddle:
				leftUpPiston.StartClosing(UNCTemplePiston.pistonState.outside);
				particlesLeft.Play();
				break;
			case rowLayout.leftAndRight:
				leftUpPiston.StartClosing(UNCTemplePiston.pistonState.half);
				rightUpPiston.StartClosing(UNCTemplePiston.pistonState.half);
				particlesLeft.Play();
				particlesRight.Play();
				break;
			case rowLayout.rightAndMiddle:
				rightUpPiston.StartClosing(UNCTemplePiston.pistonState.outside);
				particlesRight.Play();
				break;
			case rowLayout.closed:
				// Old fashion style
				if (UnityEngine.Random.value < 0.5f)
				{
					leftUpPiston.StartClosing(UNCTemplePiston.pistonState.outside);
					rightUpPiston.StartClosing(UNCTemplePiston.pistonState.half);
				}
				else
				{
					leftUpPiston.StartClosing(UNCTemplePiston.pistonState.half);
					rightUpPiston.StartClosing(UNCTemplePiston.pistonState.outside);
				}
				particlesLeft.Play();
				particlesRight.Play();
				
				break;
		}
		
		
	}
	
	/// <summary>
	/// Chooses the state of the row.
	/// </summary>
	/// <returns>The row state.</returns>
	/// <param name="freeSlotsRef">reference to the number of freeslots from the calling function, needs to be decreased.</param>
	/// <param name="freeSlotsMin">Minimum number of free slots to choose from</param>
	/// <param name="freeSlotsMax">Maximum number of free slots to choose from</param>
	private rowLayout ChooseRowState(ref int freeSlotsRef, int freeSlotsMin, int freeSlotsMax)
	{
		// Choose the number of freeSlots to use
 		int freeSlotsToUse = UnityEngine.Random.Range(freeSlotsMin, freeSlotsMax);
		
		// Decide row state based on nr of freeslots
		switch(freeSlotsToUse)
		{
			// Integer Random.Range excludes its max, so the count runs from freeSlotsMin to
			// freeSlotsMax minus 1, or equals freeSlotsMin when both are equal. A count of 0
			// closes the row and spends nothing.
			case 0:
				return rowLayout.closed;
			case 1:
				freeSlotsRef--;
				// One free slot leaves two lanes blocked: leftAndMiddle with chance 0.33,
				// otherwise leftAndRight or rightAndMiddle at even odds, about 0.335 each.
				return ((UnityEngine.Random.value < 0.33f) ? rowLayout.leftAndMiddle : (UnityEngine.Random.value < 0.5f ? rowLayout.leftAndRight : rowLayout.rightAndMiddle));
			// Two free slots leave one lane blocked, left or right; the middle alone is never
			// chosen.
			case 2:
				freeSlotsRef = freeSlotsRef - 2;
				return ((UnityEngine.Random.value < 0.5f) ? rowLayout.left : rowLayout.right);
			// Three or more open the whole row and spend exactly 3, whatever the draw.
			default:
				freeSlotsRef = freeSlotsRef - 3;
				return rowLayout.open;
		}
	}	
}
