/*
 * A collectible that, once StartMove is called and the game is active, checks each frame whether
 * the player is within pickUpRange. When the player is in range, it adds combo score and returns
 * itself to its pool. Update only checks the range and copies the camera rotation; it does not
 * change the position. The player and camera transforms come from INFGameVariables on initialize,
 * and game end clears the move flag.
 */
using UnityEngine;

public class INFPickup : MonoBehaviour {

    [SerializeField]
    private float pickupAcceleration;
    [SerializeField]
    private float pickUpRange;

    private bool mActive;
    private bool mMovingToPlayer;

    private Transform mPlayer;
    private Transform mCamera;

    void Awake()
    {
        INFGame.onInitialize += Initialize;
        INFGame.onDeinitialize += Deinitialize;
        INFGame.onGameEnd += myReset;
    }

    void OnDestroy()
    {
        INFGame.onInitialize -= Initialize;
        INFGame.onDeinitialize -= Deinitialize;
        INFGame.onGameEnd -= myReset;
        Deinitialize();
    }

    void Initialize()
    {
        INFGame.onActivateGame += Activate;
        INFGame.onDeactivateGame += Deactivate;

        if (!mPlayer)
        {
            mPlayer = INFGameVariables.instance.playerTransform;
        }

        if (!mCamera)
        {
            mCamera = INFGameVariables.instance.worldCamera.transform;
        }
    }
    
    void Deinitialize()
    {
        INFGame.onActivateGame -= Activate;
        INFGame.onDeactivateGame -= Deactivate;
    }
    
    void Activate()
    {
        mActive = true;
    }

    void Deactivate()
    {
        mActive = false;
    }

    void Update()
    {
        // Both flags must be set; Activate and Deactivate toggle mActive through the game events
        // subscribed in Initialize.
        if (!mActive || !mMovingToPlayer)
        {
            return;
        }
        // Uses the full 3D distance: with a pickUpRange of 2.5, a player 2 units away triggers the
        // pickup.
        if ((mPlayer.position - transform.position).magnitude <= pickUpRange)
        {
            PickUp();
        }
        transform.rotation = mCamera.rotation;
    }

    public void StartMove()
    {
        mMovingToPlayer = true;
    }

    protected virtual void PickUp()
    {
        INFScoreManager.instance.AddScoreCombo(1, transform.position);
        Remove();
    }

    protected void Remove()
    {
        INFPoolObject pObject = GetComponent<INFPoolObject>();
        if (pObject && pObject.inUse)
        {
            pObject.Deposit(false);
        }
    }

    public void myReset()
    {
        mMovingToPlayer = false;
    }
}
