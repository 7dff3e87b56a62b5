/*
 * Keeps an array of pooled objects and hands out free ones. Withdraw marks an object as in use and
 * activates it, along with any grabbable's target UI. On setup0, pools set to populate fill the
 * array with prePooledObjects clones parked far from the play area, and FixPool then builds and
 * wires any missing grab UI on each. On game initialize, every object not in use is deactivated
 * together with its target UI. Subclasses hook MyInitialize, which runs when the array is still
 * null at Awake or on a withdraw.
 */
using UnityEngine;

public class INFPool : MonoBehaviour {

    // Inspector info
    public INFPoolObject pooledObject;

    /// <summary>
    /// Added to the x of every parked clone's position in Populate.
    /// </summary>
    public float xOffset;

    [SerializeField]
    private bool populateOnAwake;
    [SerializeField]
    private bool boolToSetDirty;
    
    // pool
    public INFPoolObject[] mPool;
    /// <summary>
    /// How many clones Populate creates; the new array replaces any existing one.
    /// </summary>
    public int prePooledObjects = 10;

    /// <summary>
    /// Vertical gap between successive parked clones.
    /// </summary>
    public float yOffsetStep = 1;
    
    void Awake()
    {
        if (mPool == null)
        {
            MyInitialize();
        }

        INFGame.onInitialize += Initialize;
        // Hooked to both game types' initialize events so idle objects are hidden in either one.
        INFCZ2Game.onInitialize += Initialize;
        INFGameManager.onSetup0 += Setup0;
    }

    void OnDestroy()
    {
        INFGame.onInitialize -= Initialize;
        INFCZ2Game.onInitialize -= Initialize;
        INFGameManager.onSetup0 -= Setup0;
    }

    void Initialize()
    {
        HidePoolObjects();
    }

    void HidePoolObjects()
    {
        foreach (INFPoolObject pO in mPool)
        {
            // Null slots are logged and skipped; objects in use are left visible.
            if (pO == null)
            {
                Debug.Log(name + " has a null in mPool");
                continue;
            }
            if (!pO.inUse)
            {
                pO.gameObject.SetActive(false);
                INFGrabbable grabbable = pO.GetComponent<INFGrabbable>();
                if (grabbable)
                {
                    grabbable.targetUI.gameObject.SetActive(false);
                }
            }
        }
    }

    void Setup0()
    {
        if (populateOnAwake)
        {
            // Populate runs first because FixPool walks the array it fills.
            Populate();
            FixPool();
        }
    }

    protected virtual void MyInitialize()
    {
        // Subclasses can do all kinds of stuff here
    }

    public virtual INFPoolObject Withdraw()
    {
        if (mPool == null)
        {
            MyInitialize();
        }
        
        // Starts at a random slot and wraps, checking each slot once: with a length of 5 and a
        // start of 3, the order is 3, 4, 0, 1, 2. An empty array skips the loop and returns null.
        int start = UnityEngine.Random.Range(0, mPool.Length);
        for (int i = 0; i < mPool.Length; i++)
        {
            if (!mPool[start].inUse)
            {
                mPool[start].inUse = true;
                mPool[start].gameObject.SetActive(true);
                INFGrabbable grabbable = mPool[start].GetComponent<INFGrabbable>();
                if (grabbable)
                {
                    grabbable.targetUI.gameObject.SetActive(true);
                }
                return mPool[start];
            }
            start++;
            if (start >= mPool.Length)
            {
                start -= mPool.Length;
            }
        }
        // Reached only when every slot is in use.
        Debug.LogWarning("No free Spawnable in " + name);
        return null;
    }

    public INFPoolObject Withdraw(INFPoolObject specific)
    {
        if (mPool == null)
        {
            MyInitialize();
        }

        // Matches by reference; returns null if the object is already in use or is not in this
        // pool.
        for (int i = 0; i < mPool.Length; i++)
        {
            if (mPool[i] == specific)
            {
                if (mPool[i].inUse)
                {
                    Debug.LogWarning("The specific " + specific.name + " is already in use");
                    return null;
                }
                mPool[i].inUse = true;
                mPool[i].gameObject.SetActive(true);
                INFGrabbable grabbable = mPool[i].GetComponent<INFGrabbable>();
                if (grabbable)
                {
                    grabbable.targetUI.gameObject.SetActive(true);
                }
                return mPool[i];
            }
        }
        Debug.LogWarning("The specific " + specific.name + " is not in pool " + name);
		return null;
    }

    /// <summary>
    /// Grows the array by one, cloning the first element at the origin: 10 slots become 11, with
    /// the clone at index 10. Needs at least one existing element.
    /// </summary>
    protected virtual INFPoolObject IncreasePool()
	{
		INFPoolObject[] tmp = new INFPoolObject[mPool.Length + 1];
		for (int i = 0; i < mPool.Length; i++)
		{
			tmp[i] = mPool[i];			
		}
		tmp[mPool.Length] = (INFPoolObject)Instantiate(tmp[0], Vector3.zero, Quaternion.identity);
		mPool = tmp;
		mPool[mPool.Length - 1].transform.parent = transform;
		mPool[mPool.Length - 1].pool = this;
		
		return mPool[mPool.Length - 1];
	}
	
    void Populate()
    {
        mPool = new INFPoolObject[prePooledObjects];
        float yOffset = 0;
        for (int i = 0; i < mPool.Length; i++)
        {
            GameObject go = Instantiate(pooledObject.gameObject) as GameObject;
            // If the cast yields null, a scene object with the prefab's name is used instead.
            if (go == null)
            {
                Debug.Log("Search for: " + pooledObject.name + "(Clone)");
                go = GameObject.Find(pooledObject.name);
                if (go != null)
                {
                    Debug.Log("Found " + go.name );
                }
            }
            if (go != null)
            {
                // Parks clones far away: with an xOffset of 5 and a yOffsetStep of 1, the third
                // clone sits at (-9995, -9998, -10000). yOffset advances only for clones that were
                // created.
                Vector3 pos = Vector3.one * -10000;
                pos.x += xOffset;
                pos.y += yOffset;
                yOffset += yOffsetStep;
                go.transform.parent = transform;
                go.transform.position = pos;
				go.transform.rotation = Quaternion.identity;
                // Appends a three-digit index, such as _007 for i = 7.
                go.name = go.name + i.ToString("_000");
                mPool[i] = go.GetComponent<INFPoolObject>();
                mPool[i].pool = this;
                go.transform.parent = transform;
                if (go.rigidbody != null)
                {
                    // Sleeping the rigidbody keeps parked clones from simulating until they are
                    // woken.
                    go.rigidbody.Sleep();
                }
            }
            else
            {
                Debug.LogError("Prefab instantiation failed! " + name);
            }
        }
    }

    /// <summary>
    /// For each object with a fixer whose references are all set and whose grabbable has no target
    /// UI, instantiates the UI prefab and wires it to the grabbable, the springs, the cameras and
    /// the scene parents found by tag.
    /// </summary>
    private void FixPool()
    {
        foreach (INFPoolObject pObject in mPool)
        {
            INFGrabbableFixer grabbableFixer = null;
            if (pObject != null)
            {
                grabbableFixer = pObject.GetComponent<INFGrabbableFixer>();
            }
            // Fix
            if (grabbableFixer != null && grabbableFixer.grabbable != null
                && grabbableFixer.targetUIPrefab != null && grabbableFixer.springTarget != null
                && grabbableFixer.springRest != null && grabbableFixer.grabbable.targetUI == null)
            {
                GameObject newUI = Instantiate(grabbableFixer.targetUIPrefab) as GameObject;
                grabbableFixer.grabbable.targetUI = newUI.GetComponent<INFGrabNGUI>();
                if (grabbableFixer.grabbable.targetUI == null)
                {
                    Debug.LogError("targetUIPrefab has no INFGrabNGUI component!");
                    DestroyImmediate(newUI);
                    // This return leaves FixPool, so objects later in the array are not processed.
                    return;
                }
                GameObject nGUITargets = GameObject.
                    FindGameObjectWithTag("INFAMOUS NGUITargets");
                if (nGUITargets == null)
                {
                    // Only logged; the new UI then stays where Instantiate put it, at the scene
                    // root.
                    Debug.Log("NGUI parent is missing in scene!");
                }


                // Apache and rocket grabbables get the object tagged INFAMOUS PlayerTarget as
                // their target.
                if (grabbableFixer.grabbable is INFEnemyAppache)
                {
                    INFEnemyAppache appache = 
                        (INFEnemyAppache)grabbableFixer.grabbable;
                    appache.target = GameObject.FindGameObjectWithTag(
                        "INFAMOUS PlayerTarget").transform;
                }
                if (grabbableFixer.grabbable is INFRocket)
                {
                    INFRocket rocket = 
                        (INFRocket)grabbableFixer.grabbable;
                    rocket.target = GameObject.FindGameObjectWithTag(
                        "INFAMOUS PlayerTarget").transform;
                }


                if (nGUITargets != null)
                {
                    newUI.transform.parent = nGUITargets.transform;
                }
                if (grabbableFixer.grabbable.highlightTransform != null)
                {
                    // The highlight and grabbed effects are pointed at the main camera.
                    grabbableFixer.grabbable.highlightTransform.targetTransform 
                        = Camera.main.transform;
                }
                if (grabbableFixer.grabbable.grabbedEffectTransform != null)
                {
                    grabbableFixer.grabbable.grabbedEffectTransform.targetTransform
                        = Camera.main.transform;
                }

                grabbableFixer.grabbable.targetUI.grabbable = grabbableFixer.grabbable;
                grabbableFixer.grabbable.targetUI.springTarget = grabbableFixer.springTarget;
                grabbableFixer.grabbable.targetUI.springRest = grabbableFixer.springRest;
                grabbableFixer.grabbable.targetUI.nGUICamera = GameObject.
                    FindGameObjectWithTag("INFAMOUS GUICamera").camera;
                grabbableFixer.grabbable.targetUI.worldCamera = Camera.main;
                grabbableFixer.grabbable.SetRenderCamera(Camera.main);
            }
        }
        return;
    }
}
