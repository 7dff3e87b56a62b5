using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton pool of coin visuals. SetupPool must finish before GetCoin or ReturnCoin are
/// used, since it creates both lists.
/// </summary>
public class UNCCoinPool : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField]
    private int prepopulatedPoolNumber = 10;
    
    [SerializeField]
    private UNCCoinPoolPart coinPoolPartPrefab;

    [SerializeField]
    private Vector3 staticOffset;
	[SerializeField]
	private Vector3 offsetDistance;
    
    [SerializeField]
    private int instantiationsPerFrame = 20;
    #endregion

    BetterList<UNCCoinPoolPart> coinList;
    BetterList<UNCCoinPoolPart> coinsInUse;


	[HideInInspector]
	public static UNCCoinPool instance;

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
		coinList = new BetterList<UNCCoinPoolPart>();
		coinsInUse = new BetterList<UNCCoinPoolPart>();

		// Creation is spread over frames. For example, 45 parts at 20 per frame take three frames
		// (20, 20, 5).
		int instantiations = 0;
		for(int i = 0; i < prepopulatedPoolNumber; i++)
		{
			coinList.Insert(i, Instantiate(coinPoolPartPrefab) as UNCCoinPoolPart);
			coinList[i].transform.parent = transform;
			// Each idle coin has its own slot, staticOffset + offsetDistance × index, and
			// returns there.
			coinList[i].poolPosition = staticOffset + (offsetDistance * i);
			coinList[i].transform.localPosition = coinList[i].poolPosition;
			coinList[i].name = "UNCCoinPoolPart" + i.ToString("_000");

            instantiations++;
            if (instantiations >= instantiationsPerFrame)
            {
                instantiations = 0;
                yield return null;
            }
		}
	}
	
	public UNCCoinPoolPart GetCoin(Transform user)
	{
		if(coinList.size == 0)
		{
			Debug.LogWarning(name + " is out of coins!");
			return null;
		}

		// Coins are taken from the front and returned to the back, so the one idle longest is
		// reused first.
		UNCCoinPoolPart outgoingCoin = coinList[0];
		coinList.RemoveAt(0);
		coinsInUse.Add(outgoingCoin);

		outgoingCoin.transform.parent = user;
		outgoingCoin.transform.localPosition = Vector3.zero;
		outgoingCoin.transform.localEulerAngles = Vector3.zero;
		
		return outgoingCoin;
	}
	
	public void ReturnCoin(UNCCoinPoolPart coin)
	{
		// Unknown coins are logged and ignored, so none can enter the free list twice.
		if(!coinsInUse.Contains(coin))
		{
			Debug.LogError(name + " got coin not in use!");
			return;
		}

		// Stopped here so a returned coin doesn't keep playing its effect in the pool.
		coin.myParticleSystem.Stop();
		
		coinsInUse.Remove(coin);
		coinList.Add(coin);

		coin.transform.parent = transform;
		coin.transform.localPosition = coin.poolPosition;
	}
}
