/*
 * Builds the track as a linked chain of pooled modules, each placed by moving its start anchor
 * onto the previous module's end anchor. Entering a module's trigger withdraws a module from the
 * tier manager to sit after the next one. Leaving it removes the module behind, which despawns
 * that module's spawns and deposits it. Awake records the scene pose and links, and setup and game
 * end restore them. Awake subscribes to the setup and initialize events, Initialize adds the game
 * start and end handlers, and OnDestroy drops them all.
 */
using UnityEngine;

public class INFLevelModule : MonoBehaviour {

    public INFLevelModule nextModule;
    public INFLevelModule previousModule;

    [SerializeField]
    private bool usePredeterminedNextModule;
    [SerializeField]
    private INFPoolObject predeterminedNextModule;
    [SerializeField]
    private INFTierManager mTierManager;

    [SerializeField]
    private Transform startAnchor;
    [SerializeField]
    private Transform endAnchor;

    public Spline spline;
    [SerializeField]
    private Spline cameraPosSpline;
    public Spline cameraLookAtSpline;

    [SerializeField]
    private INFSpawn[] spawns;

    /// <summary>
    /// Read in Awake; Setup2 and GameEnd use it without a null check, so the module needs an
    /// INFPoolObject on the same object.
    /// </summary>
    private INFPoolObject mPoolLink;

    /// <summary>
    /// Set by SpawnObjects so the spawns fire only once; only myReset clears it.
    /// </summary>
    private bool mHasSpawned = false;

    /// <summary>
    /// Captured in Awake before any docking, so Setup2 and GameEnd can put the module back where
    /// the scene placed it.
    /// </summary>
    private Vector3 mStartPos;
    private Quaternion mStartRotation;
    private INFLevelModule mStartNextMod;
    private INFLevelModule mStartPrevMod;

    [ContextMenu("Find Spawns")]
    void FindSpawns()
    {
        // Includes inactive children, so hidden spawn points are listed too.
        spawns = GetComponentsInChildren<INFSpawn>(true);
    }

    void Awake()
    {
        mPoolLink = GetComponent<INFPoolObject>();
        mStartPos = startAnchor.position;
        mStartRotation = startAnchor.rotation;
        mStartNextMod = nextModule;
        mStartPrevMod = previousModule;

        INFGameManager.onSetup2 += Setup2;
        INFGame.onInitialize += Initialize;
        INFGame.onDeinitialize += Deinitialize;
    }

    void OnDestroy()
    {
        INFGameManager.onSetup2 -= Setup2;
        INFGame.onInitialize -= Initialize;
        INFGame.onDeinitialize -= Deinitialize;
        Deinitialize();
    }

    void Initialize()
    {
        INFGame.onGameEnd += GameEnd;
        INFGame.onGameStart += GameStart;
    }

    void Deinitialize()
    {
        INFGame.onGameEnd -= GameEnd;
        INFGame.onGameStart -= GameStart;
    }
    void Setup2()
    {
        // Only load-on-awake modules are docked, relinked and spawned during setup; any other
        // module is left as it is.
        if (!mPoolLink.loadOnAwake)
        {
            return;
        }
        Dock(mStartPos, mStartRotation);
        nextModule = mStartNextMod;
        previousModule = mStartPrevMod;
        if (mPoolLink.loadOnAwake)
        {
            SpawnObjects();
            mPoolLink.inUse = true;
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void GameStart()
    {

    }

    /// <summary>
    /// Every module goes back to its pool with its spawns, then gets its start pose and links back.
    /// Modules that load on awake come out again and spawn afresh; the others stay hidden.
    /// </summary>
    void GameEnd()
    {
        Remove();
        Dock(mStartPos, mStartRotation);
        nextModule = mStartNextMod;
        previousModule = mStartPrevMod;
        if (mPoolLink.loadOnAwake)
        {
            SpawnObjects();
            mPoolLink.inUse = true;
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }


    void OnTriggerEnter(Collider other)
    {
        if (!nextModule)
        {
            Debug.LogError("Missing Next Module of " + name);
            return;
        }
        // Keeps exactly one module queued beyond the next one. If that slot is filled, nothing is
        // withdrawn. If the tier manager hands out none, the slot stays empty until the next entry.
        if (nextModule.nextModule)
        {
            return;
        }
        INFPoolObject newModuleObject = null;
        // The flag and the prefab are read from the next module, so that module decides what
        // follows it.
        if (nextModule.usePredeterminedNextModule)
        {
            newModuleObject = mTierManager.Withdraw(nextModule.predeterminedNextModule);
        }
        else
        {
            newModuleObject = mTierManager.Withdraw();
        }

        if (!newModuleObject)
        {
            Debug.LogError(mTierManager.name + " failed to return an INFPoolObject");
            return;
        }

        nextModule.nextModule = newModuleObject.GetComponent<INFLevelModule>();

        if (!nextModule.nextModule)
        {
            Debug.LogError("Got wrong type from pool (" + name + ")");
        }
        // Example: if the next module's end anchor is at (0, 0, 40), the new module shifts until
        // its start anchor sits there.
        nextModule.nextModule.Dock(nextModule.endAnchor.position, 
            nextModule.endAnchor.rotation);
        nextModule.nextModule.previousModule = nextModule;
        nextModule.nextModule.SpawnObjects();
    }

    void OnTriggerExit(Collider other)
    {
        if (previousModule)
        {
            previousModule.Remove();
        }
    }

    public void myReset()
    {
        mHasSpawned = false;
    }

    public void SpawnObjects()
    {
        if (!mHasSpawned)
        {
            mHasSpawned = true;
            foreach (INFSpawn spawn in spawns)
            {
                spawn.Spawn();
            }
        }
    }

    public void Dock(Vector3 dockPos, Quaternion rotation)
    {
        // Example: a start anchor at (0, 0, 5) and a dockPos of (0, 0, 20) move the module by (0,
        // 0, 15) before the rotation is set.
        Vector3 offset = dockPos - startAnchor.position;
        transform.position += offset;
        transform.rotation = rotation;
    }

    public void Remove()
    {
        foreach (INFSpawn spawn in spawns)
        {
            spawn.Despawn();
        }
        nextModule = null;
        previousModule = null;
        // Skips the deposit when there is no pool object or it is not in use.
        if (mPoolLink && mPoolLink.inUse)
        {
            mPoolLink.Deposit(false);
        }
    }
}
