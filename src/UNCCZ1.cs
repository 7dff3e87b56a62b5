/*
 * Runs one minigame's lifecycle as coroutines started on a MonoBehaviour the caller supplies.
 * Starting applies render settings, sets up the logic, shows this object, records the play in
 * PlayerPrefs, runs achievement checks and start analytics events, then waits introDelay before
 * raising the static activate and start events. It then runs the logic routine, which hands
 * control back to UNCGameManager when it ends. Stop and abort follow the same path: fade, hide,
 * end events, then deinitialize a frame later.
 */
using DecalSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UNCCZ1 : GameBase
{
	public delegate void GameStateHandler();

	[SerializeField]
	private RenderValues renderSettings;

	[SerializeField]
	private UNCCZ1LogicManager miniGameLogic;

	public CheckBoolsAchievement[] hasPlayedAchievements;

	public FlurryEventBase[] onGameStartFlurryEvents;

	public FlurryEventBase[] onGameEndFlurryEvents;

	[SerializeField]
	private float introDelay = 1f;

	public string gamePlayedPlayerPrefsID = "UNCCZ1_Played";

	/// <summary>
	/// Pairs Initialize with Deinitialize so onInitialize and onDeinitialize fire at most once per
	/// cycle, even if stop runs twice.
	/// </summary>
	private bool isInitialized;

	/// <summary>
	/// These events are static, so subscribers hear every instance; each raise checks for null
	/// because invoking an event with no subscribers throws.
	/// </summary>
	public static event UNCCZ1.GameStateHandler onGameStart;

	public static event UNCCZ1.GameStateHandler onGameEnd;

	public static event UNCCZ1.GameStateHandler onInitialize;

	public static event UNCCZ1.GameStateHandler onDeinitialize;

	public static event UNCCZ1.GameStateHandler onActivateGame;

	public static event UNCCZ1.GameStateHandler onDeactivateGame;

	public UNCCZ1()
	{
	}

	public override Coroutine StartGame(MonoBehaviour behaviourToPlayFrom, int variant = -1)
	{
		// Runs on the caller's behaviour because this object may still be inactive, and Unity
		// cannot start a coroutine on an inactive object.
		return behaviourToPlayFrom.StartCoroutine(this.StartGameRoutine());
	}

	public override Coroutine SuspendGame(MonoBehaviour behaviourToPlayFrom, int variant = -1)
	{
		return behaviourToPlayFrom.StartCoroutine(this.SuspendGameRoutine());
	}

	public override Coroutine StopGame(MonoBehaviour behaviourToPlayFrom, int variant = -1)
	{
		return behaviourToPlayFrom.StartCoroutine(this.StopGameRoutine());
	}

	public override Coroutine AbortGame(MonoBehaviour behaviourToPlayFrom, int variant = -1)
	{
		return behaviourToPlayFrom.StartCoroutine(this.AbortGameRoutine());
	}

	public override Coroutine ResetPlayer(MonoBehaviour behaviourToPlayFrom, int variant = -1)
	{
		return behaviourToPlayFrom.StartCoroutine(this.ResetPlayerRoutine());
	}

	private IEnumerator StartGameRoutine()
	{
		this.renderSettings.Apply();
		this.miniGameLogic.SetupMinigame();
		base.gameObject.SetActive(true);
		// Waits a frame after activation so newly enabled components get their Start call before
		// onInitialize subscribers run.
		yield return null;
		this.Initialize();
		PlayerPrefs.SetInt(this.gamePlayedPlayerPrefsID, 1);
		yield return null;
		CheckBoolsAchievement[] achievements = this.hasPlayedAchievements;
		for (int i = 0; i < achievements.Length; i++)
		{
			CheckBoolsAchievement check = achievements[i];
			check.CheckBools();
		}
		FlurryEventBase[] flurryEvents = this.onGameStartFlurryEvents;
		for (int j = 0; j < flurryEvents.Length; j++)
		{
			FlurryEventBase flurryEvent = flurryEvents[j];
			flurryEvent.DoFlurryEvent();
		}
		yield return new WaitForSeconds(this.introDelay);
		PanelManager.instance.ActivatePanel(string.Empty);
		if (UNCCZ1.onActivateGame != null)
		{
			UNCCZ1.onActivateGame();
		}
		if (UNCCZ1.onGameStart != null)
		{
			UNCCZ1.onGameStart();
		}
		// Runs on this now-active object; deactivating it in stop or abort ends this coroutine, so
		// ReturnFromMinigame is then skipped.
		base.StartCoroutine(this.GameRoutine());
	}

	private IEnumerator SuspendGameRoutine()
	{
		yield return null;
		// Suspending changes no state; it only logs an error one frame later.
		Debug.LogError("MINIGAMES SHOULD NEVER BE SUSPENDED!");
	}

	private IEnumerator StopGameRoutine()
	{
		// Hiding waits until whatever ActivatePanel returns for UNCFadeOut has been yielded.
		yield return PanelManager.instance.ActivatePanel("UNCFadeOut");
		base.gameObject.SetActive(false);
		FlurryEventBase[] flurryEvents = this.onGameEndFlurryEvents;
		for (int i = 0; i < flurryEvents.Length; i++)
		{
			FlurryEventBase flurryEvent = flurryEvents[i];
			flurryEvent.DoFlurryEvent();
		}
		if (UNCCZ1.onDeactivateGame != null)
		{
			UNCCZ1.onDeactivateGame();
		}
		if (UNCCZ1.onGameEnd != null)
		{
			UNCCZ1.onGameEnd();
		}
		// Deinitialize runs one frame after onGameEnd, so end subscribers still see the
		// initialized state.
		yield return null;
		this.Deinitialize();
	}

	private IEnumerator AbortGameRoutine()
	{
		// Aborting repeats the stop sequence step for step.
		yield return PanelManager.instance.ActivatePanel("UNCFadeOut");
		base.gameObject.SetActive(false);
		FlurryEventBase[] flurryEvents = this.onGameEndFlurryEvents;
		for (int i = 0; i < flurryEvents.Length; i++)
		{
			FlurryEventBase flurryEvent = flurryEvents[i];
			flurryEvent.DoFlurryEvent();
		}
		if (UNCCZ1.onDeactivateGame != null)
		{
			UNCCZ1.onDeactivateGame();
		}
		if (UNCCZ1.onGameEnd != null)
		{
			UNCCZ1.onGameEnd();
		}
		yield return null;
		this.Deinitialize();
	}

	private IEnumerator ResetPlayerRoutine()
	{
		yield return null;
	}

	private IEnumerator GameRoutine()
	{
		// Holds here until the logic coroutine completes, then returns control to the game
		// manager.
		yield return this.miniGameLogic.CZ1Logic();
		UNCGameManager.instance.ReturnFromMinigame(this);
	}

	private void Initialize()
	{
		if (this.isInitialized)
		{
			return;
		}
		this.isInitialized = true;
		if (UNCCZ1.onInitialize != null)
		{
			UNCCZ1.onInitialize();
		}
	}

	private void Deinitialize()
	{
		if (!this.isInitialized)
		{
			return;
		}
		this.isInitialized = false;
		if (UNCCZ1.onDeinitialize != null)
		{
			UNCCZ1.onDeinitialize();
		}
	}
}
