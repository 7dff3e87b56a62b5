/*
 * Creates a fixed set of strafe obstacles up front and lends them to callers. SetupPool starts a
 * coroutine that instantiates the prefab a set number of times, a few per frame, parks each at its
 * own offset and queues it as free. GetRunStrafeObstacle takes from the front of the free list and
 * parents the obstacle to the caller with zero local position and rotation.
 * ReturnRunStrafeObstacle puts it back. The lists exist only once SetupPool has been called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UNCRunStrafeObstaclePool : MonoBehaviour
{
    [SerializeField] UNCRunStrafeObstacle runStrafeObstaclePrefab;
    [SerializeField] Vector3 staticOffset;
    [SerializeField] Vector3 offsetDistance;
    [SerializeField] int prepopulatedPoolNumber = 260;
    [SerializeField] int instantiationsPerFrame = 6;
    BetterList<UNCRunStrafeObstacle> runStrafeObstacleList;
    BetterList<UNCRunStrafeObstacle> runStrafeObstacleInUse;
    bool initialized;

    [HideInInspector] public static UNCRunStrafeObstaclePool instance;

    void Awake()
    {
        if (instance != null)
        {
            // Only this component is destroyed, leaving the first instance as the static one.
            Destroy(this);
            return;
        }
        instance = this;
    }

    public Coroutine SetupPool()
    {
        return StartCoroutine(SetupPoolRoutine());
    }

    IEnumerator SetupPoolRoutine()
    {
        runStrafeObstacleList = new BetterList<UNCRunStrafeObstacle>();
        runStrafeObstacleInUse = new BetterList<UNCRunStrafeObstacle>();

        int instantiations = 0;

        for (int i = 0; i < prepopulatedPoolNumber; i++)
        {
            runStrafeObstacleList.Insert(i, Instantiate(runStrafeObstaclePrefab) as UNCRunStrafeObstacle);

            runStrafeObstacleList[i].transform.parent = transform;
            // With staticOffset (0,-50,0) and offsetDistance (2,0,0), obstacle 3 is parked at
            // (6,-50,0).
            runStrafeObstacleList[i].poolPosition = staticOffset + (offsetDistance * i);
            // Parked spots are set and restored as world positions, so they do not follow where
            // this pool object sits.
            runStrafeObstacleList[i].transform.position = runStrafeObstacleList[i].poolPosition;
            runStrafeObstacleList[i].name = "UNCTemplePistonTrap" + i.ToString("_000");

            instantiations++;

            // With 260 obstacles at 6 per frame, the loop yields 43 times and finishes over 44
            // frames.
            if (instantiations >= instantiationsPerFrame)
            {
                instantiations = 0;
                yield return null;
            }
        }

        initialized = true;
    }

    public UNCRunStrafeObstacle GetRunStrafeObstacle(Transform user)
    {
        // An empty pool returns null, so callers must handle a missing obstacle.
        if (runStrafeObstacleList.size == 0)
        {
            Debug.LogWarning(name + " is out of run strafe obstacles!");
            return null;
        }

        UNCRunStrafeObstacle runStrafeObstacle = runStrafeObstacleList[0];

        runStrafeObstacleList.RemoveAt(0);
        runStrafeObstacleInUse.Add(runStrafeObstacle);
        runStrafeObstacle.transform.parent = user;
        runStrafeObstacle.transform.localPosition = Vector3.zero;
        runStrafeObstacle.transform.localEulerAngles = Vector3.zero;

        return runStrafeObstacle;
    }

    public void ReturnRunStrafeObstacle(UNCRunStrafeObstacle runStrafeObstacle)
    {
        // Rejecting obstacles that are not on loan keeps any obstacle from entering the free list
        // twice.
        if (!runStrafeObstacleInUse.Contains(runStrafeObstacle))
        {
            Debug.LogError(name + " got run strafe obstacle not in use!");
            return;
        }

        runStrafeObstacleInUse.Remove(runStrafeObstacle);

        runStrafeObstacleList.Add(runStrafeObstacle);
        runStrafeObstacle.transform.parent = transform;
        runStrafeObstacle.transform.position = runStrafeObstacle.poolPosition;
    }
}
