/*
 * Creates a fixed set of obstacle choosers up front and lends them to callers. SetupPool starts a
 * coroutine that instantiates the prefab a set number of times, spreading the work over frames. It
 * links every obstacle to the player, parks each chooser at its own offset under this object, and
 * queues it as free. GetRunObstacleChooser takes from the front of the free list and parents the
 * chooser to the caller. ReturnRunObstacleChooser puts it back at its parked spot. The lists exist
 * only once SetupPool has been called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UNCRunObstacleChooserPool : MonoBehaviour
{
    [SerializeField] UNCGamePlayerRun player;

    [SerializeField] UNCRunObstacleChooser runObstacleChooserPrefab;
    [SerializeField] Vector3 staticOffset;
    [SerializeField] Vector3 offsetDistance;
    [SerializeField] int prepopulatedPoolNumber = 260;
    [SerializeField] int instantiationsPerFrame = 6;
    BetterList<UNCRunObstacleChooser> runObstacleChooserList;
    BetterList<UNCRunObstacleChooser> runObstacleChoosersInUse;
    bool initialized;

    [HideInInspector] public static UNCRunObstacleChooserPool instance;

    void Awake()
    {
        if (instance != null)
        {
            // Only this component is destroyed, not its GameObject, leaving the first instance as
            // the static one.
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
        runObstacleChooserList = new BetterList<UNCRunObstacleChooser>();
        runObstacleChoosersInUse = new BetterList<UNCRunObstacleChooser>();

        int instantiations = 0;

        for (int i = 0; i < prepopulatedPoolNumber; i++)
        {
            runObstacleChooserList.Insert(i, Instantiate(runObstacleChooserPrefab) as UNCRunObstacleChooser);

            foreach (UNCRunObstacle obstacle in runObstacleChooserList[i].obstacles)
            {
                // Wiring each obstacle here saves every spawned copy from needing the player set
                // on the prefab.
                obstacle.player = player;
            }

            runObstacleChooserList[i].transform.parent = transform;
            // With staticOffset (0,-50,0) and offsetDistance (2,0,0), chooser 3 is parked at local
            // (6,-50,0).
            runObstacleChooserList[i].poolPosition = staticOffset + (offsetDistance * i);
            runObstacleChooserList[i].transform.localPosition = runObstacleChooserList[i].poolPosition;
            // The format adds a three-digit suffix, e.g. index 7 gives "_007".
            runObstacleChooserList[i].name = "UNCTemplePistonTrap" + i.ToString("_000");

            instantiations++;

            // With 260 choosers at 6 per frame, the loop yields 43 times and finishes over 44
            // frames.
            if (instantiations >= instantiationsPerFrame)
            {
                instantiations = 0;
                yield return null;
            }
        }

        initialized = true;
    }

    public UNCRunObstacleChooser GetRunObstacleChooser(Transform user)
    {
        // An empty pool returns null, so callers must handle a missing chooser.
        if (runObstacleChooserList.size == 0)
        {
            Debug.LogWarning(name + " is out of run obstacle choosers!");
            return null;
        }

        UNCRunObstacleChooser runObstacleChooser = runObstacleChooserList[0];

        runObstacleChooserList.RemoveAt(0);
        runObstacleChoosersInUse.Add(runObstacleChooser);
        runObstacleChooser.transform.parent = user;
        runObstacleChooser.transform.localPosition = Vector3.zero;
        runObstacleChooser.transform.localEulerAngles = Vector3.zero;

        return runObstacleChooser;
    }

    public void ReturnRunObstacleChooser(UNCRunObstacleChooser runObstacleChooser)
    {
        // Rejecting choosers that are not on loan keeps any chooser from entering the free list
        // twice.
        if (!runObstacleChoosersInUse.Contains(runObstacleChooser))
        {
            Debug.LogError(name + " got run obstacle chooser not in use!");
            return;
        }

        runObstacleChoosersInUse.Remove(runObstacleChooser);

        runObstacleChooserList.Add(runObstacleChooser);
        runObstacleChooser.transform.parent = transform;
        // The parked spot is local, so it is restored only after parenting back to the pool.
        runObstacleChooser.transform.localPosition = runObstacleChooser.poolPosition;
    }
}
