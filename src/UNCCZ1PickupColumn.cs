/*
 * Shows or hides a column of coins; Spawn can also show and upgrade a statue coin, and Despawn
 * always hides the statue as well.
 */
using UnityEngine;

public class UNCCZ1PickupColumn : MonoBehaviour
{
	[SerializeField]
	private UNCPickUpCoin[] spawnPoints;
	[SerializeField]
	private UNCPickUpCoin statuePoint;

	public void Spawn(bool spawnStatue)
	{
		Debug.Log("Spawn Column");
		foreach(var p in spawnPoints)
		{
			p.Show();
		}
		if(spawnStatue)
		{
			Debug.Log("Spawn Statue");
			statuePoint.Show();
			statuePoint.Upgrade();
		}
	}

	public void Despawn()
	{
		foreach(var p in spawnPoints)
		{
			p.Hide();
		}
		statuePoint.Hide();
	}
}
