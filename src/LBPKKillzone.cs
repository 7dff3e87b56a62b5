/*
 * Any collider entering this object's trigger sends Kill to this object and its parents, not to
 * whatever entered.
 */
using UnityEngine;

public class LBPKKillzone : MonoBehaviour
{

	void OnTriggerEnter()
	{
		SendMessageUpwards("Kill");
	}
}
