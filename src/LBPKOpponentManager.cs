/*
 * Feeds the player's position and velocity to every opponent spline group while the game is
 * active. A looping coroutine started on activation runs each group's update in turn and waits for
 * it to finish. Deactivation stops the loop.
 */
using UnityEngine;
using System.Collections;
using SplineUtilities;

public class LBPKOpponentManager : MonoBehaviour {
	public LBPKCarController playerController;
	public LBPKOpponentSplineGroup[] splineGroups;
	
	void Awake() {
		LBPKGame.onInitialize += Initialize;
		LBPKGame.onDeinitialize += Deinitialize;
	}
	
	void OnDestroy() {
		LBPKGame.onInitialize -= Initialize;
		LBPKGame.onDeinitialize -= Deinitialize;
		Deinitialize();
	}
	
	private void Initialize() {
		LBPKGame.onActivateGame += Activate;
		LBPKGame.onDeactivateGame += Deactivate;
	}
	
	private void Deinitialize() {
		LBPKGame.onActivateGame -= Activate;
		LBPKGame.onDeactivateGame -= Deactivate;
	}
	
	private void Activate() {
		StartCoroutine(GameRoutine());
	}
	
	private void Deactivate() {
		StopAllCoroutines();
	}
	
	private IEnumerator GameRoutine() {
		while(true) {
			foreach (LBPKOpponentSplineGroup splineGroup in splineGroups) {
				// Each group updates one opponent per frame, and an extra frame passes after each
				// group and after each full pass, so the work is spread over many frames.
				yield return StartCoroutine(splineGroup.SetPlayerPosition(playerController.transform.position, playerController.currentVelocity));
				yield return null;
			}
			yield return null;
		}
	}
}
