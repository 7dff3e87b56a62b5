/*
 * Runs the endless chain of modules. On game start or return from a minigame, a coroutine places
 * the first starting module at this transform plus two successors ahead. It then loops: it places
 * a third module ahead, waits for the current one to play, hides the module four back and shifts
 * every slot by one. Suspending hides the seven tracked modules, a player reset clears them and
 * hides every module, and game end stops the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UNCGameModuleController : MonoBehaviour {

	[SerializeField] private UNCGameModuleBase[] possibleStartingModules;
	[SerializeField] private UNCGameModuleBase[] allModules;
	[SerializeField] private Transform player;
	[SerializeField] private UNCCameraShared cameraTargetsShared;

	/// <summary>
	/// Sliding window of three modules behind, the current one and three ahead.
	/// </summary>
	private UNCGameModuleBase previous3Module;
	private UNCGameModuleBase previous2Module;
	private UNCGameModuleBase previous1Module;
	private UNCGameModuleBase currentModule;
	private UNCGameModuleBase next1Module;
	private UNCGameModuleBase next2Module;
	private UNCGameModuleBase next3Module;
	[SerializeField] private FlurryEventParams deathFlurryEvent;
	[SerializeField] private string flurryDeathKey = "Current module name";

	public UNCGameModuleBase CurrentModule 
	{ 
		get { return currentModule; }
	}
	

	[ContextMenu("Find All Modules")]
	void FindAllModules()
	{
		allModules = GetComponentsInChildren<UNCGameModuleBase>();
	}

	void Awake()
	{
		UNCGame.onInitialize += Initialize;
		UNCGame.onDeinitialize += Deinitialize;

		UNCGameManager.onGameOver += GameOver;
	}

	void OnDestroy()
	{
		UNCGame.onInitialize -= Initialize;
		UNCGame.onDeinitialize -= Deinitialize;

		UNCGameManager.onGameOver -= GameOver;
		Deinitialize();
	}

	void Initialize()
	{
		UNCGame.onGameStart += StartGame;
		UNCGame.onPlayerReset += PlayerReset;
		UNCGame.onGameEnd += GameEnd;
		UNCGame.onSuspendGame += SuspendGame;
		UNCGame.onReturnFromMinigame += ReturnFromMinigame;
	}

	void Deinitialize()
	{
		UNCGame.onGameStart -= StartGame;
		UNCGame.onPlayerReset -= PlayerReset;
		UNCGame.onGameEnd -= GameEnd;
		UNCGame.onSuspendGame -= SuspendGame;
		UNCGame.onReturnFromMinigame -= ReturnFromMinigame;
	}

	void SuspendGame()
	{
		// The slot references stay set; only their GameObjects are hidden.
		if(previous3Module)previous3Module.SetActiveState(false);
		if(previous2Module)previous2Module.SetActiveState(false);
		if(previous1Module)previous1Module.SetActiveState(false);
		if(currentModule)currentModule.SetActiveState(false);
		if(next1Module)next1Module.SetActiveState(false);
		if(next2Module)next2Module.SetActiveState(false);
		if(next3Module)next3Module.SetActiveState(false);

	}

	void ReturnFromMinigame()
	{
		StartCoroutine(GameRoutine());
	}

	void StartGame()
	{
		StartCoroutine(GameRoutine());
	}

	void PlayerReset()
	{
		UNCGamePlayerAnimation.instance.CloseDeath();

		previous3Module = null;
		previous2Module = null;
		previous1Module = null;
		currentModule = null;
		next1Module = null;
		next2Module = null;
		next3Module = null;

		// Hiding every module also clears isActive, so tiers can pick any of them again.
		foreach(UNCGameModuleBase module in allModules)
		{
			module.SetActiveState(false);
		}
	}

	void GameEnd()
	{
		StopAllCoroutines();
	}

	void GameOver()
	{
		Dictionary<string, string> tempflurry = new Dictionary<string, string>();
		// Requires a current module; the event carries its GameObject name under flurryDeathKey.
		tempflurry.Add(flurryDeathKey, currentModule.gameObject.name);
		deathFlurryEvent.SetParams(tempflurry);
		deathFlurryEvent.DoFlurryEvent();
	}

	IEnumerator GameRoutine()
	{
		yield return null; // Wait a frame just to be safe (for the camera to be reset on player move back for instance)
		
		// Skip crossing?
		if(Input.GetKey(KeyCode.N) && currentModule)
		{
			currentModule.Skip();
		}
		
		// Setup modules
		currentModule = possibleStartingModules[0].PlaceModule(new UNCGameModuleBase.UNCModuleSpawnInfo(transform.position, transform.rotation));
		// Opening the category resets its pick count before successors are drawn from it.
		currentModule.category.OpenCategory();
		cameraTargetsShared.SetLookAtToStart();
		next1Module = currentModule.GetSuccessor().PlaceModule(currentModule.GetNextPosition());
		next2Module = next1Module.GetSuccessor().PlaceModule(next1Module.GetNextPosition());

		// GameLoop
		while(true)
		{
			next3Module = next2Module.GetSuccessor().PlaceModule(next2Module.GetNextPosition());

			// Play Current Level
			yield return currentModule.PlayModule();

			if(previous3Module != null)
			{
				// Despawn
				previous3Module.SetActiveState(false);
			}
			
			// Update CurrentModules
			if(previous2Module != null)
			{
				// Slots shift back only from filled ones, so while the window behind is still
				// filling, an empty slot never overwrites a filled one.
				previous3Module = previous2Module;
			}

			if(previous1Module != null)
			{
				previous2Module = previous1Module;
			}
			previous1Module = currentModule;
			
			currentModule = next1Module;
			next1Module = next2Module;
			next2Module = next3Module;
		}

	}

	public UNCGameModuleBase GetCurrentModule()
	{
		return currentModule;
	}
}
