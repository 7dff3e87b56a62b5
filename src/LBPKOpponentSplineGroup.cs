/*
 * Finds the player's nearest parameter on this group's spline, wraps it to [0,1), and passes it
 * with the player's velocity to each opponent, one opponent per frame.
 */
using UnityEngine;
using SplineUtilities;
using System.Collections;

public class LBPKOpponentSplineGroup : MonoBehaviour {
	public Spline spline;
	public LBPKOpponentController[] opponents;
	
	public IEnumerator SetPlayerPosition(Vector3 playerPosition, float playerVelocity) {
		float playerPos = SplineUtils.WrapValue(spline.GetClosestPointParam(playerPosition, 2), 0f, 1f, WrapMode.Loop);
		foreach (LBPKOpponentController controller in opponents) {
			controller.SetPlayerPosition(playerPos, playerVelocity);
			yield return null;
		}
	}
}
