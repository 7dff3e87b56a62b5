/*
 * Base for track modules driven by static game events. Awake subscribes to initialize and
 * deinitialize. Initialize then subscribes to activate, pause and minigame-prepare events, each of
 * which only flips a protected flag that subclasses can read. The controller places modules with
 * PlaceModule, chains them with GetNextPosition and GetSuccessor, and waits on PlayModule.
 */
using UnityEngine;

public class UNCGameModuleBase : MonoBehaviour 
{
	public UNCGameModuleCategory category;
	public UNCGameModuleTier currentTier;
	public struct UNCModuleSpawnInfo
	{
		public Vector3 spawnPosition;
		public Quaternion spawnRotation;

		public UNCModuleSpawnInfo(Vector3 position, Quaternion rotation)
		{
			spawnPosition = position;
			spawnRotation = rotation;
		}
	}
	
	protected Vector3 deathCameraOrigo;
	protected bool mActive = false;
	protected bool mPaused = false;
	protected bool prepairingForMinigame = false;

	
	void Awake()
	{
		MyAwake();
	}

	/// <summary>
	/// Subclasses overriding MyAwake or Initialize must call base, or these event subscriptions are
	/// not made.
	/// </summary>
	protected virtual void MyAwake()
	{
		UNCGame.onInitialize += Initialize;
		UNCGame.onDeinitialize += Deinitialize;
	}

	void OnDestroy()
	{
		MyOnDestroy();
	}

	protected void MyOnDestroy()
	{
		UNCGame.onInitialize -= Initialize;
		UNCGame.onDeinitialize -= Deinitialize;
		// Deinitialize also runs here, so the runtime events are removed even when onDeinitialize
		// never fired; removing a handler that was never added does nothing.
		Deinitialize();
	}
	
	protected virtual void Initialize()
	{
		UNCGame.onActivateGame += Activate;
		UNCGame.onDeactivateGame += Deactivate;
		UNCGameManager.onPause += Pause;
		UNCGameManager.onUnpause += Unpause;
		UNCGameManager.onPrepareSpecial += PrepairingForMinigame;
		UNCGameManager.onFinnishedPrepareSpecial += FinnishedPrepairingForMinigame;
	}
	
	protected virtual void Deinitialize()
	{
		UNCGame.onActivateGame -= Activate;
		UNCGame.onDeactivateGame -= Deactivate;
		UNCGameManager.onPause -= Pause;
		UNCGameManager.onUnpause -= Unpause;
		UNCGameManager.onPrepareSpecial -= PrepairingForMinigame;
		UNCGameManager.onFinnishedPrepareSpecial -= FinnishedPrepairingForMinigame;
	}
	
	protected virtual void Activate()
	{
		mActive = true;
	}
	
	protected virtual void Deactivate()
	{
		mActive = false;
	}
	
	protected virtual void Pause()
	{
		mPaused = true;
	}
	protected virtual void Unpause()
	{
		mPaused = false;
	}

	private void PrepairingForMinigame()
	{
		prepairingForMinigame = true;
	}

	private void FinnishedPrepairingForMinigame()
	{
		prepairingForMinigame = false;
	}
	



	/// <summary>
	/// Set only through SetActiveState. Tiers and exit modules skip modules with this true, so a
	/// placed module is not picked again until it is deactivated.
	/// </summary>
	public bool isActive {get; private set;}

	public void Skip() {}

	void Start()
	{
		MyStart();
	}

	protected virtual void MyStart()
	{

	}

	public virtual Coroutine PlayModule()
	{
		// Yielding null in a Unity coroutine waits one frame, so a base module is passed after a
		// single frame.
		return null;
	}

	public virtual UNCGameModuleBase PlaceModule(UNCModuleSpawnInfo spawnPosition)
	{
		SetActiveState(true);

		transform.position = spawnPosition.spawnPosition;
		transform.rotation = spawnPosition.spawnRotation;

		return this;
	}

	public virtual UNCModuleSpawnInfo GetNextPosition()
	{
		// The base places its successor at this module's own position and rotation.
		return new UNCModuleSpawnInfo(transform.position, transform.rotation);
	}

	public virtual void SetActiveState(bool state)
	{
		isActive = state;
		gameObject.SetActive(state);
	}

	void SetActiveChildren(Transform t, bool activeState)
	{
		foreach(Transform child in t)
		{
			child.gameObject.SetActive(activeState);
			SetActiveChildren(child, activeState);
		}
	}

	public virtual UNCGameModuleBase GetSuccessor()
	{
		return category.GetModule();
	}
}
