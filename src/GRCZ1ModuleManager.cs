/*
 * Builds the track from a fixed set of modules. Initialize places the start module at this
 * transform, then places preplacedModules random modules end to end. Each time the player leaves a
 * module, DoExit frees the one left before it and places one more, until modulesToPlace placements
 * have been made.
 */
using UnityEngine;

public class GRCZ1ModuleManager : MonoBehaviour {
	public GRCZ1Module startModule;

	public Transform moduleRoot;

	public int preplacedModules = 4;
	public int modulesToPlace = 15;
	int modulesPlaced;

	public GRDynamicObjectManager dynamicObjectManager;

	GRCZ1Module[] moduleList;

	GRCZ1Module lastModule;

	Transform nextPosition;
	
	void Awake() {
		moduleList = moduleRoot.GetComponentsInChildren<GRCZ1Module>(true);

		startModule.SetParams(this);

		foreach(GRCZ1Module module in moduleList) {
			module.SetParams(this);
		}
		
		GRCZ1Game.onInitialize += Initialize;
		GRCZ1Game.onDeinitialize += Deinitialize;
	}

	void OnDestroy () {
		GRCZ1Game.onInitialize -= Initialize;
		GRCZ1Game.onDeinitialize -= Deinitialize;
	}
	
	void Initialize () {
		nextPosition = transform;
		modulesPlaced = 0;

		lastModule = null;

		nextPosition = startModule.PlaceModule(nextPosition);

		for(int i = 0; i < preplacedModules; i++) {
			SpawnModule();
		}
	}

	void Deinitialize () {
		startModule.Free();

		foreach(GRCZ1Module module in moduleList) {
			module.Free();
		}
	}

	/// <summary>
	/// Frees the previously exited module, not this one, so the piece just left stays behind the
	/// player; the first exit frees nothing.
	/// </summary>
	public void DoExit (GRCZ1Module module) {
		if(lastModule != null) {
			lastModule.Free();
		}

		lastModule = module;

		SpawnModule();
	}

	void SpawnModule () {
		// With the defaults, 4 preplaced modules leave 11 placements for exits.
		if(modulesPlaced >= modulesToPlace) { return; }

		modulesPlaced += 1;

		int randomModuleIndex = Random.Range(0, moduleList.Length);

		while(moduleList[randomModuleIndex].isActive) {
			randomModuleIndex = Random.Range(0, moduleList.Length);
		}

		nextPosition = moduleList[randomModuleIndex].PlaceModule(nextPosition);
	}
}
