/*
 * Mirrors download progress, from 0 to 1, onto a slider, and takes only the events for the game
 * with this index.
 */
using UnityEngine;

public class AssetBundleDownloadProgressSlider : MonoBehaviour
{
    public UISlider slider;
    public int gameID;

    private void Awake()
    {
        AssetBundleManager.onDownloadProgress += UpdateProgress;
    }

    private void OnDestroy()
    {
        AssetBundleManager.onDownloadProgress -= UpdateProgress;
    }

    private void UpdateProgress(float progress, int currentGameID)
    {
        if (currentGameID != gameID)
            return;
        slider.sliderValue = progress;
    }
}
