using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton pool of orb visuals. SetupPool must finish before GetOrb or ReturnOrb are
/// used, since it creates both lists.
/// </summary>
public class UNCCZOrbPool : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField]
    private int prepopulatedPoolNumber = 10;
    
    [SerializeField]
    private UNCCZOrbPoolPart orbPoolPartPrefab;

    [SerializeField]
    private Vector3 staticOffset;
	[SerializeField]
	private Vector3 offsetDistance;
    
    [SerializeField]
    private int instantiationsPerFrame = 20;
    #endregion

    BetterList<UNCCZOrbPoolPart> orbList;
    BetterList<UNCCZOrbPoolPart> orbsInUse;


	[HideInInspector]
	public static UNCCZOrbPool instance;

	void Awake()
	{
		// A duplicate destroys only its own component, so the first instance stays in use.
		if(instance != null)
		{
			Destroy(this); return;
		}
		
		instance = this;
	}

	public Coroutine SetupPool()
	{
		return StartCoroutine(SetupPoolRoutine());
	}
	
	IEnumerator SetupPoolRoutine()
	{
		orbList = new BetterList<UNCCZOrbPoolPart>();
		orbsInUse = new BetterList<UNCCZOrbPoolPart>();

		// Creation is spread over frames. For example, 45 parts at 20 per frame take three frames
		// (20, 20, 5).
		int instantiations = 0;
		for(int i = 0; i < prepopulatedPoolNumber; i++)
		{
			orbList.Insert(i, Instantiate(orbPoolPartPrefab) as UNCCZOrbPoolPart);
			orbList[i].transform.parent = transform;
			// Each idle orb has its own slot, staticOffset + offsetDistance × index, and
			// returns there.
			orbList[i].poolPosition = staticOffset + (offsetDistance * i);
			orbList[i].transform.localPosition = orbList[i].poolPosition;
			orbList[i].name = "UNCCZOrbPoolPart" + i.ToString("_000");

            instantiations++;
            if (instantiations >= instantiationsPerFrame)
            {
                instantiations = 0;
                yield return null;
            }
		}
	}
	
	public UNCCZOrbPoolPart GetOrb(Transform user)
	{
		if(orbList.size == 0)
		{
			Debug.LogWarning(name + " is out of orbs!");
			return null;
		}

		// Orbs are taken from the front and returned to the back, so the one idle longest is
		// reused first.
		UNCCZOrbPoolPart outgoingOrb = orbList[0];
		orbList.RemoveAt(0);
		orbsInUse.Add(outgoingOrb);

		outgoingOrb.transform.parent = user;
		outgoingOrb.transform.localPosition = Vector3.zero;
		outgoingOrb.transform.localEulerAngles = Vector3.zero;
		
		return outgoingOrb;
	}
	
	public void ReturnOrb(UNCCZOrbPoolPart orb)
	{
		// Unknown orbs are logged and ignored, so none can enter the free list twice.
		if(!orbsInUse.Contains(orb))
		{
			Debug.LogError(name + " got orb not in use!");
			return;
		}

		// Stopped here so a returned orb doesn't keep playing its effect in the pool.
		orb.myParticleSystem.Stop();
		
		orbsInUse.Remove(orb);
		orbList.Add(orb);

		orb.transform.parent = transform;
		orb.transform.localPosition = orb.poolPosition;
	}
}
