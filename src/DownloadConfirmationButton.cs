/*
 * On click, passes its serialized TryDownloadState to AssetBundleManager.ReportTryDownloadState.
 */
using UnityEngine;

public class DownloadConfirmationButton : MonoBehaviour
{
    [SerializeField]
    private AssetBundleManager.TryDownloadState tryDownloadState;

    private void OnClick()
    {
        AssetBundleManager.instance.ReportTryDownloadState(tryDownloadState);
    }
}
