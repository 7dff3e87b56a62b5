/*
 * Tracks the player's respawn checkpoint and moves the player to it. Player resets respawn at the
 * current checkpoint for this object's whole lifetime. Game start, game end and special resets are
 * attached only between initialize and deinitialize, and they go back to startCheckpoint and
 * respawn there. SetRespawnPoint changes the checkpoint, and with none set, respawning does
 * nothing.
 */
using UnityEngine;

public class LBPKPlayerCheckpointHandler : MonoBehaviour
{
	public LBPKCheckpoint startCheckpoint;

	public LBPKCheckpoint currentCheckpoint { get; private set; }

	public Transform playerTransform;

	void Awake()
	{
		LBPKGame.onInitialize += Initialize;
		LBPKGame.onDeinitialize += Deinitialize;
		LBPKGame.onPlayerReset += RespawnPlayer;
	}

	void OnDestroy()
	{
		LBPKGame.onInitialize -= Initialize;
		LBPKGame.onDeinitialize -= Deinitialize;
		LBPKGame.onPlayerReset -= RespawnPlayer;
		Deinitialize();
	}

	void Initialize()
	{
		LBPKGame.onGameStart += RestartGame;
		LBPKGame.onGameEnd += RestartGame;
		LBPKGame.onSpecialPlayerReset += RestartGame;
	}

	void Deinitialize()
	{
		LBPKGame.onGameStart -= RestartGame;
		LBPKGame.onGameEnd -= RestartGame;
		LBPKGame.onSpecialPlayerReset -= RestartGame;
	}

	public void SetRespawnPoint(LBPKCheckpoint checkpoint)
	{
		currentCheckpoint = checkpoint;
	}

	public void RespawnPlayer()
	{
		if (currentCheckpoint == null) { return; }
		// The player takes both the position and the rotation of the checkpoint's respawn
		// transform.
		playerTransform.position = currentCheckpoint.respawnPosition.position;
		playerTransform.rotation = currentCheckpoint.respawnPosition.rotation;
	}

	void RestartGame()
	{
		Debug.Log(name + " RestartGame");
		currentCheckpoint = startCheckpoint;
		RespawnPlayer();
	}
}
