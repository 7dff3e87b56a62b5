/*
 * Holds one area's module pools (one array per difficulty level, plus start and transition pools)
 * and places modules from them along the track. SetUp must run first: it gathers the GRLevelModule
 * children under each configured root, gives each module the manager and records the pool sizes.
 * Each Place method weighs this area's pool against the matching pool of the shared
 * GRGeneralAreaRoot by their sizes. It then redraws random indices until it finds an inactive
 * module and returns that module's exit anchor for the next placement.
 */
using UnityEngine;

public class GRAreaRoot : MonoBehaviour 
{
    public Color fogColor = Color.white;
    public Color areaGlobalColor = Color.white;

    public Texture2D skyTexture;

    public Transform[] standardModuleRoots;
    public Transform startModuleRoot;
    public Transform transitionModuleRoot;

    public int maxTries = 100000;

    private GRGeneralAreaRoot generalAreaRoot;

    /// <summary>
    /// Indexed by difficulty level in standardModuleRoots order; moduleCounts holds the matching
    /// lengths that weight the choice in PlaceModule.
    /// </summary>
    private GRLevelModule[][] moduleLists;
    private int[] moduleCounts;
    private int totalModuleCount;

    private GRLevelModule[] startModuleList;
    private int startModuleCount;

    private GRLevelModule[] transitionModuleList;
    private int transitionModuleCount;

	public void SetUp(GRLevelModuleManager manager, GRGeneralAreaRoot generalRoot)
	{
        generalAreaRoot = generalRoot;

        totalModuleCount = 0;
        moduleCounts = new int[standardModuleRoots.Length];
        moduleLists = new GRLevelModule[standardModuleRoots.Length][];
        for (int i = 0; i < standardModuleRoots.Length; ++i)
        {
            moduleLists[i] = standardModuleRoots[i].GetComponentsInChildren<GRLevelModule>();
            foreach (GRLevelModule module in moduleLists[i])
            {
                module.SetUp(manager);
            }
            moduleCounts[i] = moduleLists[i].Length;
            totalModuleCount += moduleCounts[i];
        }

        startModuleList = startModuleRoot.GetComponentsInChildren<GRLevelModule>();
        foreach (GRLevelModule module in startModuleList)
        {
            module.SetUp(manager);
        }
        startModuleCount = startModuleList.Length;

        transitionModuleList = transitionModuleRoot.GetComponentsInChildren<GRLevelModule>();
        foreach (GRLevelModule module in transitionModuleList)
        {
            module.SetUp(manager);
        }
        transitionModuleCount = transitionModuleList.Length;
	}

    public void FreeModules()
    {
        foreach (GRLevelModule[] moduleList in moduleLists)
        {
            foreach (GRLevelModule module in moduleList)
            {
                module.FreeModule();
            }
        }

        foreach (GRLevelModule module in startModuleList)
        {
            module.FreeModule();
        }

        foreach (GRLevelModule module in transitionModuleList)
        {
            module.FreeModule();
        }
    }

    public Transform PlaceModule(Transform nextPosition, int difficultyLevel)
    {
        // Levels past the last configured pool are clamped, so with three pools a requested level
        // 5 uses pool 2.
        if (difficultyLevel >= moduleLists.Length)
        {
            difficultyLevel = moduleLists.Length - 1;
        }

        // The own pool is used only when at least one own module is free and a draw r from 0 to
        // g+own-1 (the int upper bound of Random.Range is exclusive) is at least g, the general
        // count. With g = 4 and own = 6, r values 4 to 9 win, a 6 in 10 chance; otherwise the
        // general pool places a module at the same level.
        if (CanPlaceOwn(difficultyLevel) && 
            generalAreaRoot.GetModuleCount(difficultyLevel, false) <= Random.Range(0, generalAreaRoot.GetModuleCount(difficultyLevel, false) + moduleCounts[difficultyLevel]))
        {
            // Redraws until the index lands on an inactive module or maxTries draws have been
            // made; CanPlaceOwn has already found a free one at this level.
            int tries = 0;
            int palcementIndex = Random.Range(0, moduleLists[difficultyLevel].Length);
            while (moduleLists[difficultyLevel][palcementIndex].isActive && tries < maxTries)
            {
                ++tries;
                palcementIndex = Random.Range(0, moduleLists[difficultyLevel].Length);
            }
            if (tries >= maxTries)
            {
                Debug.LogError("MODULE PICK FAILED!");
            }
            return moduleLists[difficultyLevel][palcementIndex].PlaceModule(nextPosition);
        }
        else
        {
            return generalAreaRoot.PlaceModule(nextPosition, difficultyLevel, false);
        }
    }

    public Transform PlaceStartModule(Transform nextPosition)
    {
        int palcementIndex = Random.Range(0, startModuleList.Length);

        // The shared start pool wins when r from 0 to g+s-1 falls below g, so g = 2 and s = 3 give
        // it a 2 in 5 chance; the index drawn above is then not used.
        if (generalAreaRoot.GetStartModuleCount() > Random.Range(0, generalAreaRoot.GetStartModuleCount() + startModuleCount))
        {
            return generalAreaRoot.PlaceStartModule(nextPosition);
        }

        int tries = 0;
        while (startModuleList[palcementIndex].isActive && tries < maxTries)
        {
            ++tries;
            palcementIndex = Random.Range(0, startModuleList.Length);
        }
        if (tries >= maxTries)
        {
            Debug.LogError("START MODULE PICK FAILED!");
        }
        return startModuleList[palcementIndex].PlaceModule(nextPosition);
    }


    public Transform PlaceTransitionModule(Transform nextPosition)
    {
        int palcementIndex = Random.Range(0, transitionModuleList.Length);

        // Same weighting for transition modules: the general pool is chosen with probability
        // general count over combined count.
        if (generalAreaRoot.GetTransitionModuleCount() > Random.Range(0, generalAreaRoot.GetTransitionModuleCount() + transitionModuleCount))
        {
            return generalAreaRoot.PlaceTransitionModule(nextPosition);
        }

        int tries = 0;
        while (transitionModuleList[palcementIndex].isActive && tries < maxTries)
        {
            ++tries;
            palcementIndex = Random.Range(0, transitionModuleList.Length);
        }
        if (tries >= maxTries)
        {
            Debug.LogError("TRANSITION MODULE PICK FAILED!");
        }
        return transitionModuleList[palcementIndex].PlaceModule(nextPosition);
    }
	
    /// <summary>
    /// Returns true as soon as one module at this level is inactive; an empty or fully active level
    /// returns false and sends PlaceModule to the general pool.
    /// </summary>
    private bool CanPlaceOwn(int difficultyLevel)
	{
        foreach (GRLevelModule module in moduleLists[difficultyLevel])
        {
            if (!module.isActive)
            {
                return true;
            }
        } 
        return false;
	}
}
