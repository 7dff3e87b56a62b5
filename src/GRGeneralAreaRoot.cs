/*
 * Shared module pools that every GRAreaRoot mixes with its own, organised the same way: one array
 * per difficulty level plus start and transition pools. SetUp gathers and initialises the
 * GRLevelModule children and records pool sizes. Area roots read those sizes through the count
 * getters to weight their choice, and the Place methods then draw a random inactive module and
 * return its exit anchor.
 */
using UnityEngine;

public class GRGeneralAreaRoot : MonoBehaviour 
{
    public Transform[] standardModuleRoots;
    public Transform startModuleRoot;
    public Transform transitionModuleRoot;

    public int maxTries = 100000;

    private GRLevelModule[][] moduleLists;
    private int[] moduleCounts;
    private int totalModuleCount;

    private GRLevelModule[] startModuleList;
    private int startModuleCount;

    private GRLevelModule[] transitionModuleList;
    private int transitionModuleCount;

	public void SetUp(GRLevelModuleManager manager)
	{
        totalModuleCount = 0;
        moduleCounts = new int[standardModuleRoots.Length];
        // Jagged array indexed by difficulty level in standardModuleRoots order, each row holding
        // that root's GRLevelModule children.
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

    /// <summary>
    /// Sends every pooled module back to its starting position and marks it inactive, across all
    /// levels and the start and transition pools.
    /// </summary>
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

    public Transform PlaceModule(Transform nextPosition, int difficultyLevel, bool useLowerDifficulties)
    {
        // Clamps to this root's highest level, independent of how many levels the calling area
        // root has.
        if (difficultyLevel >= moduleLists.Length)
        {
            difficultyLevel = moduleLists.Length - 1;
        }
        // With useLowerDifficulties the level becomes a uniform pick from 0 to the clamped level
        // inclusive, so level 2 gives 0, 1 or 2 a third of the time each.
        if (useLowerDifficulties)
        {
            difficultyLevel = Random.Range(0, difficultyLevel + 1);
        }

        // Redraws until an inactive module turns up or maxTries draws are used; past the cap an
        // error is logged and the last drawn module is placed.
        int tries = 0;
        int palcementIndex = Random.Range(0, moduleLists[difficultyLevel].Length);
        while (moduleLists[difficultyLevel][palcementIndex].isActive && tries < maxTries)
        {
            ++tries;
            palcementIndex = Random.Range(0, moduleLists[difficultyLevel].Length);
        }
        if (tries >= maxTries)
        {
            Debug.LogError("GENERAL AREA ROOT MODULE PICK FAILED!");
        }
        return moduleLists[difficultyLevel][palcementIndex].PlaceModule(nextPosition);
    }

    /// <summary>
    /// Area roots call this with the level they are placing to weigh their own pool against this
    /// one. Levels clamp as in PlaceModule, so the count matches the pool that would be drawn from.
    /// </summary>
    public int GetModuleCount(int difficultyLevel, bool useLowerDifficulties)
    {
        if (difficultyLevel >= moduleLists.Length)
        {
            difficultyLevel = moduleLists.Length - 1;
        }
        if (useLowerDifficulties)
        {
            // With useLowerDifficulties, returns the total across levels 0..difficultyLevel, the
            // ones PlaceModule draws from, rather than one level.
            int count = 0;
            for (int i = 0; i <= difficultyLevel; ++i)
            {
                count += moduleCounts[i];
            }
            return count;
        }
        return moduleCounts[difficultyLevel];
    }

    public Transform PlaceStartModule(Transform nextPosition)
    {
        // Start modules have no difficulty levels; the pick is any inactive module, redrawn up to
        // maxTries times.
        int tries = 0;
        int palcementIndex = Random.Range(0, startModuleList.Length);
        while (startModuleList[palcementIndex].isActive && tries < maxTries)
        {
            ++tries;
            palcementIndex = Random.Range(0, startModuleList.Length);
        }
        if (tries >= maxTries)
        {
            Debug.LogError("GENERAL START AREA ROOT MODULE PICK FAILED!");
        }
        return startModuleList[palcementIndex].PlaceModule(nextPosition);
    }

    /// <summary>
    /// Read by GRAreaRoot.PlaceStartModule as the weight of this shared start pool.
    /// </summary>
    public int GetStartModuleCount()
    {
        return startModuleCount;
    }

    public Transform PlaceTransitionModule(Transform nextPosition)
    {
        int tries = 0;
        int palcementIndex = Random.Range(0, transitionModuleList.Length);
        while (transitionModuleList[palcementIndex].isActive && tries < maxTries)
        {
            ++tries;
            palcementIndex = Random.Range(0, transitionModuleList.Length);
        }
        if (tries >= maxTries)
        {
            Debug.LogError("GENERAL TRANSITION AREA ROOT MODULE PICK FAILED!");
        }
        return transitionModuleList[palcementIndex].PlaceModule(nextPosition);
    }

    /// <summary>
    /// Read by GRAreaRoot.PlaceTransitionModule as the weight of this shared transition pool.
    /// </summary>
    public int GetTransitionModuleCount()
    {
        return transitionModuleCount;
    }
}
