/*
 * Maps player events to AudioManager sound IDs. Game initialize subscribes the handlers to jump,
 * kick, landing, free fall and footstep events, and deinitialize removes them. OnDestroy also
 * removes them, so the static events keep no reference to this object after it is destroyed. The
 * free fall loop starts on entering free fall and stops on exit, when the player is killed, or
 * when the game is deactivated.
 */
using UnityEngine;

public class GRPlayerAudioHandler : MonoBehaviour {
	public string kickAudioID = "KatKick";
	public string VOkickAudioID = "KatKickVO";
	public string jumpAudioID = "KatJump";
	public string landAudioID = "KatLand";
	public string landHardAudioID = "KatLandHard";
	public string footstepID = "KatFootstep";
	public string freeFallEnterID = "FreeFallEnter";
	public string freeFallExitID = "FreeFallExit";
	
	public string freeFallLoopID = "FreeFallLoop";
	
	void Awake() {
		GRGame.onInitialize += Initialize;
		GRGame.onDeinitialize += Deinitialize;
	}
	
	void OnDestroy() {
		GRGame.onInitialize -= Initialize;
		GRGame.onDeinitialize -= Deinitialize;
		// Removing a handler that was never added is a no-op for C# events, so this call does not
		// depend on Initialize having run.
		Deinitialize();
	}
	
	void Initialize() {
		GRPlayerController.onJump += PlayJumpAudio;
		GRPlayerController.onKick += PlayKickAudio;
		
		GRPlayerController.onLand += PlayLandAudio;
		GRPlayerController.onLandHard += PlayLandHardAudio;
		
		GRPlayerController.onFreeFallEnter += PlayFreeFallEnter;
		GRPlayerController.onFreeFallExit += PlayFreeFallExit;
		
		GRPlayerAnimationController.onStep += PlayFootstep;
		
		GRGameManager.onPlayerWasKilled += ResetSounds;
		GRGame.onDeactivateGame += ResetSounds;
	}
	
	void Deinitialize() {
		GRPlayerController.onJump -= PlayJumpAudio;
		GRPlayerController.onKick -= PlayKickAudio;
		
		GRPlayerController.onLand -= PlayLandAudio;
		GRPlayerController.onLandHard -= PlayLandHardAudio;
		
		GRPlayerController.onFreeFallEnter -= PlayFreeFallEnter;
		GRPlayerController.onFreeFallExit -= PlayFreeFallExit;
		
		GRPlayerAnimationController.onStep -= PlayFootstep;
		
		GRGameManager.onPlayerWasKilled -= ResetSounds;
		GRGame.onDeactivateGame -= ResetSounds;
	}
	
	void PlayJumpAudio() {
		AudioManager.instance.Play(jumpAudioID);
	}
	
	/// <summary>
	/// A kick plays both the kick effect and its voice line.
	/// </summary>
	void PlayKickAudio() {
		AudioManager.instance.Play(kickAudioID);
		AudioManager.instance.Play(VOkickAudioID);
	}
	
	void PlayLandAudio() {
		AudioManager.instance.Play(landAudioID);
	}
	
	void PlayLandHardAudio() {
		AudioManager.instance.Play(landHardAudioID);
	}
	
	void PlayFootstep() {
		AudioManager.instance.Play(footstepID);
	}
	
	void PlayFreeFallEnter () {
		AudioManager.instance.Play(freeFallEnterID);
		AudioManager.instance.Play(freeFallLoopID);
	}
	
	void PlayFreeFallExit () {
		AudioManager.instance.Play(freeFallExitID);
		AudioManager.instance.Stop(freeFallLoopID);
	}
	
	void ResetSounds () {
		AudioManager.instance.Stop(freeFallLoopID);
	}
}
