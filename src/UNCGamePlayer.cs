/*
 * Base player that listens to game and manager events. It subscribes in Awake and unsubscribes in
 * OnDestroy through overridable hooks, so subclasses can add their own. It keeps three flags
 * (dead, running and fading into a minigame), which StartGame, Respawn, EndGame and the fade
 * events set. Die turns a hit into a death report and a kill request, and the control methods
 * return 0 here for subclasses to override.
 */
using UnityEngine;

/// <summary>
/// Interconnecting class between player (CPU, human)
/// </summary>
public class UNCGamePlayer : MonoBehaviour
{
	#region Serialized Fields
	[SerializeField]
	private UNCGameManager gameManager;

    [SerializeField]
	private bool mercAudioOnDeath;
    #endregion

    private bool isDead;
	
	protected bool isRunning;
	
	private bool fadingToMinigame;

	private void Awake()
	{
		MyAwake();
	}
	
	protected virtual void MyAwake()
	{
		UNCGame.onGameStart += StartGame;
		UNCGame.onGameEnd += EndGame;
        UNCGameManager.onRespawn += Respawn;
		UNCGameManager.onFadingToMinigame += FadingToMinigame;
        UNCGameManager.onDoneFadingToMinigame += DoneFadingToMinigame;
	}	

	void OnDestroy()
	{
		MyOnDestroy();
	}

	protected virtual void MyOnDestroy()
	{
		UNCGame.onGameStart -= StartGame;
		UNCGame.onGameEnd -= EndGame;
		UNCGameManager.onRespawn -= Respawn;
		UNCGameManager.onFadingToMinigame -= FadingToMinigame;
        UNCGameManager.onDoneFadingToMinigame -= DoneFadingToMinigame;
		// A destroyed player takes no more input.
		SetRunning(false);
	}
	
	void FadingToMinigame()
	{
		fadingToMinigame = true;
	}
	
	void DoneFadingToMinigame()
	{
		fadingToMinigame = false;
	}
    
	void StartGame()
	{
		isDead = false;
	}

	void EndGame()
	{
		SetRunning(false);
	}

    void Respawn()
    {
        isDead = false;
	}
	
	public virtual float EnterControl(float moduleProgression)
	{
		return 0;
	}

	public virtual float ActOnInput(float moduleProgression)
	{
		return 0;
	}
	
	public virtual float ExitControl(float moduleProgression)
	{
		return 0;
	}

	public virtual void Die(string killedBy)
	{
		// A second hit while already dead, or any hit during a minigame fade, is dropped until
		// StartGame or Respawn clears isDead.
		if(isDead || fadingToMinigame) { return; }
		
		DeathInformationContainer.instance.ReportDeath(killedBy);
		
		isDead = true;
        ResetControl();
		gameManager.Kill(mercAudioOnDeath);
	}
	
	public virtual void ResetControl()
	{
	}

	public virtual void SetRunning(bool state)
	{
		isRunning = state;
	}
}
