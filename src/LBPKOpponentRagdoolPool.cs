/*
 * Keeps a fixed set of ragdoll instances for knocked-out opponents. SetRagdoll shows the first
 * hidden one at the given pose, launches it, and hides it again after deactivationDelay.
 * Deactivating the game hides all of them and cancels any pending hides.
 */
using UnityEngine;
using System.Collections;

public class LBPKOpponentRagdoolPool : MonoBehaviour {
	public GameObject ragdollPrefab;
	public int poolSize = 2;
	public float ragdollVelocity = 12f;
	public float yVelocityAdd = 12f;
	public float deactivationDelay = 5f;
	
	private Rigidbody[] ragdollList;
	
	void Awake() {
		BetterList<Rigidbody> instantiatedRagdolls = new BetterList<Rigidbody>();
		for (int i = 0; i < poolSize; i++) {
			// Each ragdoll is spawned hidden at (-1000, -1000, -1000) under the pool, so it only
			// appears once SetRagdoll uses it.
			GameObject r = Instantiate(ragdollPrefab, Vector3.one * - 1000f, Quaternion.identity) as GameObject;
			r.SetActive(false);
			r.transform.parent = transform;
			instantiatedRagdolls.Add(r.rigidbody);
		}
		ragdollList = instantiatedRagdolls.ToArray();
		
		LBPKGame.onInitialize += Initialize;
		LBPKGame.onDeinitialize += Deinitialize;
	}
	
	void OnDestroy() {
		LBPKGame.onInitialize -= Initialize;
		LBPKGame.onDeinitialize -= Deinitialize;
		Deinitialize();
	}
	
	private void Initialize() {
		LBPKGame.onDeactivateGame += ResetAllRagdolls;
	}
	
	private void Deinitialize() {
		LBPKGame.onDeactivateGame -= ResetAllRagdolls;
	}
	
	private void ResetAllRagdolls() {
		// Stopping the pending hide timers keeps an old timer from later hiding a ragdoll that has
		// been reused in the next run.
		StopAllCoroutines();
		foreach (Rigidbody ragdoll in ragdollList) {
			ragdoll.gameObject.SetActive(false);
		}
	}
	
	public void SetRagdoll(Vector3 pos, Quaternion rot) {
		// When every ragdoll is in use, the request is dropped: with poolSize 2 and a 5 second
		// delay, a third knockout within 5 seconds shows no ragdoll.
		foreach (Rigidbody ragdoll in ragdollList) {
			if (!ragdoll.gameObject.activeSelf) {
				ragdoll.gameObject.SetActive(true);
				ragdoll.transform.position = pos;
				ragdoll.transform.rotation = rot;
				ragdoll.velocity = ragdoll.transform.forward * ragdollVelocity + Vector3.up * yVelocityAdd;
				StartCoroutine(DelayedRagdollDeactivation(ragdoll.gameObject));
				return;
			}
		}
	}
	
	private IEnumerator DelayedRagdollDeactivation(GameObject ragdoll) {
		yield return new WaitForSeconds(deactivationDelay);
		ragdoll.SetActive(false);
	}
}
