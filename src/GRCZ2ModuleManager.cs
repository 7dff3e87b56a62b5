/*
 * Keeps an endless track going by pooling the modules under moduleRoot and chaining them. Each
 * placed module returns the transform for the next one, and that transform is held in
 * nextPosition. On initialize, the start module is placed at this object's transform and
 * preplacedModules random modules follow it. Each module exit frees the module exited before it
 * and places one more.
 */
using UnityEngine;

public class GRCZ2ModuleManager : MonoBehaviour {
	public int preplacedModules = 4;
	
	public GRCZ2Module startModule;
	public Transform moduleRoot;
	
	public GRDynamicObjectManager dynamicObjectManager;
	
	private GRCZ2Module[] moduleList;
		
	private GRCZ2Module lastModule;
	
	private Transform nextPosition;

	void Awake() {
		moduleList = moduleRoot.GetComponentsInChildren<GRCZ2Module>(true);
		
		startModule.SetParams(this);
		foreach(GRCZ2Module module in moduleList) {
			module.SetParams(this);	
		}
		
		// connect game callbacks
		GRCZ2Game.onInitialize += Initialize;
		GRCZ2Game.onDeinitialize += Deinitialize;
	}
	
	void OnDestroy() {
		// unregister game callbacks
		GRCZ2Game.onInitialize -= Initialize;
		GRCZ2Game.onDeinitialize -= Deinitialize;
	}
	
	void Initialize() {
		nextPosition = transform;
		lastModule = null;
		
		nextPosition = startModule.PlaceModule(nextPosition);
		
		for(int a = 0; a < preplacedModules; ++a) {
			SpawnModule();
		}
	}
	
	void Deinitialize() {
		startModule.Free();
		
		foreach(GRCZ2Module module in moduleList) {
			module.Free();	
		}
	}
	
	public void DoExit(GRCZ2Module module) {
		// free last used module
		if(lastModule != null) {
			lastModule.Free();
		}
		
		// store the recently used module
		lastModule = module;
		
		// get a random free module
		SpawnModule();
	}
	
	private void SpawnModule() {
		// get random module
		int moduleIndex = Random.Range(0, moduleList.Length);
		// The pool must hold at least one inactive module, since this loop keeps drawing until it
		// finds one.
		while(moduleList[moduleIndex].isActive) {
			moduleIndex = Random.Range(0, moduleList.Length);	
		}
		
		// place the module
		nextPosition = moduleList[moduleIndex].PlaceModule(nextPosition);
	}
}
