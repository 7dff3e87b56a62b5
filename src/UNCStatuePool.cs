/*
 * Keeps a fixed set of statue objects made up front, hands them out to coins and takes them back.
 * SetupPool builds them across frames as a coroutine and must finish before GetStatue is used. A
 * handed-out statue is parented to its user until ReturnStatue moves it back to its resting spot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UNCStatuePool : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField]
    private int prepopulatedPoolNumber = 10;
    
    [SerializeField]
    private UNCStatuePoolPart statuePoolPartPrefab;

    [SerializeField]
    private Vector3 staticOffset;
	[SerializeField]
	private Vector3 offsetDistance;
    
    [SerializeField]
    private int instantiationsPerFrame = 20;
    #endregion

    BetterList<UNCStatuePoolPart> statueList;
    BetterList<UNCStatuePoolPart> statuesInUse;
    
	bool initialized;

	[HideInInspector]
	public static UNCStatuePool instance;

	void Awake()
	{
		if(instance != null)
		{
			// A second pool removes only this component.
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
		statueList = new BetterList<UNCStatuePoolPart>();
		statuesInUse = new BetterList<UNCStatuePoolPart>();

		int instantiations = 0;
		for(int i = 0; i < prepopulatedPoolNumber; i++)
		{
			statueList.Insert(i, Instantiate(statuePoolPartPrefab) as UNCStatuePoolPart);
			statueList[i].transform.parent = transform;
            statueList[i].uncheckToSaveAutomatedChanges = true;
			// Each spare rests at its own spot; for example, i = 3 sits at staticOffset plus three
			// times offsetDistance.
			statueList[i].poolPosition = staticOffset + (offsetDistance * i);
			statueList[i].transform.localPosition = statueList[i].poolPosition;
			statueList[i].name = "UNCStatuePoolPart" + i.ToString("_000");

            instantiations++;
            // With 45 statues and 20 per frame, it yields after the 20th and 40th and ends in the
            // third frame.
            if (instantiations >= instantiationsPerFrame)
            {
                instantiations = 0;
                yield return null;
            }
		}
	}
	
	public UNCStatuePoolPart GetStatue(Transform user)
	{
		if(statueList.size == 0)
		{
			Debug.LogWarning(name + " is out of statues!");
			return null;
		}

		// Hands out the front spare; with none left it logs and returns null, and callers must
		// handle that.
		UNCStatuePoolPart outgoingStatue = statueList[0];
		statueList.RemoveAt(0);
		statuesInUse.Add(outgoingStatue);

		outgoingStatue.transform.parent = user;
		outgoingStatue.transform.localPosition = Vector3.zero;
		outgoingStatue.transform.localEulerAngles = Vector3.zero;
		
		return outgoingStatue;
	}
	
	public void ReturnStatue(UNCStatuePoolPart statue)
	{
		// A statue that is not in use from this pool is logged and ignored, so it cannot be added
		// twice.
		if(!statuesInUse.Contains(statue))
		{
			Debug.LogError(name + " got statue not in use!");
			return;
		}

		statue.myParticleSystem.Stop();
		
		statuesInUse.Remove(statue);
		statueList.Add(statue);

		statue.transform.parent = transform;
		statue.transform.localPosition = statue.poolPosition;
	}
}
