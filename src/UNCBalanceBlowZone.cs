/*
 * Pushes the balancing player with a randomly varying sideways force. SetupBlowZone rolls the
 * first direction, strength and timers. UpdateBlowZone, called once per frame, counts the timers
 * down, rerolls any that expire, eases the current strength toward its target and passes it to the
 * player as external tilt.
 */
using UnityEngine;

public class UNCBalanceBlowZone : MonoBehaviour 
{
	[SerializeField] private UNCGamePlayerBalance playerControl;
	[SerializeField] private float minStrenght = 1;
	[SerializeField] private float maxStrenght = 1;
	[SerializeField] private float strenghtChangeTime = 0.15f;
	[SerializeField] private float strenghtChangeIntervalMin = 0.5f;
	[SerializeField] private float strenghtChangeIntervalMax = 1;
	[SerializeField] private float directionChangeIntervalMin = 0.5f;
	[SerializeField] private float directionChangeIntervalMax = 1;
	
	private float strenghtTarget;
	private float strenght;

	private float strenghtChangeInterval;
	private float directionChangeInterval;
	private float directionMultiplier;
	
	public void SetupBlowZone()
	{
		SetRandomDirection();
		SetRandomDirectionChangeInterval();
		SetRandomStrenghtTarget();
		SetRandomStrenghtChangeInterval();
	}
	
	public void UpdateBlowZone()
	{
		// A new direction sign only takes effect at the next strength reroll, because
		// SetRandomStrenghtTarget is what multiplies it in.
		directionChangeInterval -= Time.deltaTime;
		// Change direction of the blow
		if(directionChangeInterval <= 0)
		{
			SetRandomDirection();
			SetRandomDirectionChangeInterval();
		}
		
		strenghtChangeInterval -= Time.deltaTime;
		// Change blow strenght
		if(strenghtChangeInterval <= 0)
		{
			SetRandomStrenghtTarget();
			SetRandomStrenghtChangeInterval();
		}
		
		if(strenghtChangeTime == 0)
		{
			
			strenght = strenghtTarget;
		}
		else
		{
			// Lerp current blow strenght towards target blow strenght
			strenght = Mathf.Lerp(strenght, strenghtTarget, strenghtChangeTime);
		}
		
		playerControl.AddExternalTilt(strenght * Time.deltaTime);
	}

	private void SetRandomDirection()
	{
		directionMultiplier = Random.value < 0.5f ? 1 : -1;
	}

	void SetRandomStrenghtTarget()
	{
		strenghtTarget = RandomRange(minStrenght, maxStrenght) * directionMultiplier;
	}

	private void SetRandomStrenghtChangeInterval()
	{
		strenghtChangeInterval = RandomRange(strenghtChangeIntervalMin, strenghtChangeIntervalMax);
	}
	
	private void SetRandomDirectionChangeInterval()
	{
		directionChangeInterval = RandomRange(directionChangeIntervalMin, directionChangeIntervalMax);
	}
	
	private float RandomRange(float min, float max)
	{
		// Equal bounds, such as the default 1 and 1, return that value directly.
		if(min == max)
		{
			return max;
		}
		return Random.Range(min, max);
	}
}
