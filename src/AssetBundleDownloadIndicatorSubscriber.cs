/*
 * Shows the listed objects only while the game with this index is downloading; events for other
 * games are ignored.
 */
using UnityEngine;

public class AssetBundleDownloadIndicatorSubscriber : MonoBehaviour
{
    public int gameID;
    public GameObject[] objectsToActivate;

    private void Awake()
    {
        AssetBundleManager.onDownloadStateChange += UpdateState;
        // The objects start hidden until the first download-state event arrives.
        UpdateState(false, gameID);
    }

    private void OnDestroy()
    {
        AssetBundleManager.onDownloadStateChange -= UpdateState;
    }

    private void UpdateState(bool isDownloading, int currentGameID)
    {
        if (currentGameID != gameID)
            return;

        foreach (GameObject go in objectsToActivate)
            go.SetActive(isDownloading);
    }
}
