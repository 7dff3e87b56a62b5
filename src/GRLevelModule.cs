/*
 * A reusable track piece that moves into place when picked, spawns one randomly chosen set of
 * object splines, and triggers freeing once the player leaves it. Awake caches its transform, home
 * position and spline sets; SetUp links it to the manager. PlaceModule activates it, and
 * FreeModule sends it home and clears isActive.
 */
using UnityEngine;

public class GRLevelModule : MonoBehaviour
{
    [SerializeField]
    protected Transform nextModulePosition;

    [SerializeField]
    private Transform[] objectSplineRoots;

    public bool isActive
    {
        get;
        protected set;
    }

    private GRLevelModuleManager moduleManager;

    protected GRObjectSpline[][] objectSplineLists;

    private Vector3 startPosition;

    protected Transform ownTransform;

    protected GROnTriggerPlayAnimation[] animationTriggers;

    private void Awake()
    {
        ownTransform = transform;
        startPosition = ownTransform.position;

        isActive = false;
        // Each objectSplineRoots entry is one variety; only active GRObjectSpline children are
        // collected, while animation triggers include inactive ones.
        objectSplineLists = new GRObjectSpline[objectSplineRoots.Length][];
        for (int i = 0; i < objectSplineRoots.Length; ++i)
        {
            objectSplineLists[i] = objectSplineRoots[i].GetComponentsInChildren<GRObjectSpline>(false);
        }

        animationTriggers = GetComponentsInChildren<GROnTriggerPlayAnimation>(true);
    }

    public void SetUp(GRLevelModuleManager manager)
    {
        moduleManager = manager;
        foreach (GRObjectSpline[] objectSplineList in objectSplineLists)
        {
            foreach (GRObjectSpline objectSpline in objectSplineList)
            {
                objectSpline.SetUp(manager.dynamicObjectManager);
            }
        }
    }

    public virtual Transform PlaceModule(Transform targetTransform)
    {
        isActive = true;
        ownTransform.position = targetTransform.position;
        ownTransform.rotation = targetTransform.rotation;

        if (objectSplineLists.Length > 0)
        {
            // Only one variety spawns per placement, chosen uniformly; a module with no varieties
            // spawns nothing.
            int variety = Random.Range(0, objectSplineLists.Length);
            foreach (GRObjectSpline objectSpline in objectSplineLists[variety])
            {
                objectSpline.Spawn();
            }
        }

        foreach (GROnTriggerPlayAnimation anim in animationTriggers)
        {
            anim.ResetAnimation();
        }

        return nextModulePosition;
    }

    /// <summary>
    /// On exit the manager first extends the track by one module, then FreeModule hands this module
    /// over and frees the one exited before it.
    /// </summary>
    private void OnTriggerExit()
    {
        if (!isActive)
        {
            return;
        }
        moduleManager.PlaceModule();
        moduleManager.FreeModule(this);
    }

    public void FreeModule()
    {
        ownTransform.position = startPosition;
        // Frees the splines of every variety, not only the spawned one, since the chosen variety
        // index is not stored.
        foreach (GRObjectSpline[] objectSplineList in objectSplineLists)
        {
            foreach (GRObjectSpline objectSpline in objectSplineList)
            {
                objectSpline.Free();
            }
        }

        foreach (GROnTriggerPlayAnimation anim in animationTriggers)
        {
            anim.ResetAnimation();
        }
        isActive = false;
    }

}
