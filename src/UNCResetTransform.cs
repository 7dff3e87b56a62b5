/*
 * Restores an object's starting local position and rotation whenever the player is reset or
 * returns from a minigame, but listens only between UNCGame's initialize and deinitialize events.
 */
using UnityEngine;

public class UNCResetTransform : MonoBehaviour
{
	[SerializeField]
	private bool debug;

	private Vector3 startPos;
	private Vector3 startEuler;

	void Awake()
	{
		// Captured once in Awake, so every reset restores the pose the object had at load.
		startPos = transform.localPosition;
		startEuler = transform.localEulerAngles;

		UNCGame.onInitialize += Initialize;
		UNCGame.onDeinitialize += Deinitialize;
	}

	void OnDestroy()
	{
		UNCGame.onInitialize -= Initialize;
		UNCGame.onDeinitialize -= Deinitialize;
		Deinitialize();
	}

	private void Initialize()
	{
		UNCGame.onPlayerReset += ResetTransform;
		UNCGame.onReturnFromMinigame += ResetTransform;
	}

	private void Deinitialize()
	{
		UNCGame.onPlayerReset -= ResetTransform;
		UNCGame.onReturnFromMinigame -= ResetTransform;
	}

	private void ResetTransform()
	{
		if (debug)
		{
			Debug.Log("Reset " + name);
		}

		transform.localPosition = startPos;
		transform.localEulerAngles = startEuler;
	}
}
