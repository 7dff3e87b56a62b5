/*
 * Switches the listed objects and behaviours on when the game with this index becomes active, or
 * off when inverted is set.
 */
using UnityEngine;

public class AssetBundleDownloadStateSubscriber : MonoBehaviour
{
    public int gameID;
    public bool inverted = false;

    public GameObject[] gameObjects;

    public Behaviour[] behaviours;

    private bool state = false;

    private void Start()
    {
        // In offline mode the state is applied once as inactive and no event is subscribed.
        // OnDestroy reads the same flag to decide whether to unsubscribe.
        if (MainMenuManager.instance.offlineMode)
        {
            UpdateState(false, gameID);
        }
        else
            AssetBundleManager.onGameStateHandler += UpdateState;
    }

    private void OnDestroy()
    {
        if (!MainMenuManager.instance.offlineMode)
            AssetBundleManager.onGameStateHandler -= UpdateState;
    }

    private void UpdateState(bool gameState, int currentGameID)
    {
        if (currentGameID != gameID)
            return;

        state = gameState;
        bool flippedState = inverted ? !gameState : gameState;

        foreach (GameObject go in gameObjects)
            go.SetActive(flippedState);

        foreach (Behaviour b in behaviours)
            b.enabled = flippedState;
    }
}
