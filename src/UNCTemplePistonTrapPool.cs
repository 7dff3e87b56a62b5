/*
 * Pools piston traps. A coroutine fills the pool by instantiating the prefab a set number of
 * times, spread over frames. Traps handed out move from the free list to the in-use list and are
 * parented to the caller. Returned traps go to the end of the free list and back to their fixed
 * pool position. The pool is a singleton reached through instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UNCTemplePistonTrapPool : MonoBehaviour 
{
	#region Serializables
    [SerializeField] UNCGamePlayerTemple player;
	[SerializeField] UNCTemplePistonTrap templePistonTrapPrefab;	
	[SerializeField] Vector3 staticOffset;
	[SerializeField] Vector3 offsetDistance;
	[SerializeField] int prepopulatedPoolNumber = 260;
	[SerializeField] int instantiationsPerFrame = 6;
	#endregion

	#region Privates
	BetterList<UNCTemplePistonTrap> templePistonTrapList;
	BetterList<UNCTemplePistonTrap> templePistonTrapsInUse;
	
	#endregion

	[HideInInspector] public static UNCTemplePistonTrapPool instance;

	bool initialized = false;

	

	#region Setup

	void Awake()
	{
		// A second pool destroys only its own component and leaves instance pointing at the first.
		if(instance != null)
		{
			Destroy(this);
			return;
		}
		instance = this;
	}

	public Coroutine SetupPool()
	{
		return StartCoroutine(SetupPoolRoutine());
	}

	IEnumerator SetupPoolRoutine()
	{
		templePistonTrapList = new BetterList<UNCTemplePistonTrap>();
		templePistonTrapsInUse = new BetterList<UNCTemplePistonTrap>();
		int instantiations = 0;
		// Yields after every instantiationsPerFrame traps. With the defaults 260 and 6, it yields
		// 43 times, the last after 258 traps, and the final 2 need no yield.
		for(int i=0; i < prepopulatedPoolNumber ; i++)
		{			
			templePistonTrapList.Insert(i, Instantiate(templePistonTrapPrefab) as UNCTemplePistonTrap);
            templePistonTrapList[i].player = player;
			templePistonTrapList[i].transform.parent = transform;
			// Each trap gets its own slot, staticOffset plus i times offsetDistance, so pooled
			// traps are laid out in a row rather than stacked.
			templePistonTrapList[i].poolPosition = staticOffset + offsetDistance * i;
			templePistonTrapList[i].transform.localPosition = templePistonTrapList[i].poolPosition;
			// The format adds a three-digit suffix, so index 7 becomes _007.
			templePistonTrapList[i].name = "UNCTemplePistonTrap" + i.ToString("_000");
			instantiations++;

			if(instantiations >= instantiationsPerFrame)
			{
			     instantiations = 0;
			     yield return null;
			}
		}
		initialized = true;
	}

	#endregion
	#region Pool_Handling

	public UNCTemplePistonTrap GetTemplePistonTrap(Transform user)
	{
		// Returns null with a warning when no free trap is left.
		if(templePistonTrapList.size == 0)
		{
			Debug.LogWarning(name + " is out of temple piston traps!");
			return null;
		}

		// Takes from the front of the free list while returns are added at the end, so traps are
		// reused in rotation.
		UNCTemplePistonTrap templePistonTrap = templePistonTrapList[0];

		templePistonTrapList.RemoveAt(0);
		templePistonTrapsInUse.Add(templePistonTrap);
		
		// The trap sits at the user's origin with zero local rotation.
		templePistonTrap.transform.parent = user;
		templePistonTrap.transform.localPosition = Vector3.zero;
		templePistonTrap.transform.localEulerAngles = Vector3.zero;
		
		
		return templePistonTrap;
	}

	public void ReturnTemplePistonTrap(UNCTemplePistonTrap templePistonTrap)
	{
		// Rejects traps that are not currently handed out, such as one returned twice, with an
		// error and no changes.
		if(!templePistonTrapsInUse.Contains(templePistonTrap))
		{
			Debug.LogError(name + " got temple piston trap not in use!");
			return;
		}

		templePistonTrapsInUse.Remove(templePistonTrap);
		
		
		templePistonTrapList.Add(templePistonTrap);
		
		templePistonTrap.transform.parent = transform;
		
		templePistonTrap.transform.localPosition = templePistonTrap.poolPosition;
	}

	#endregion
}
