/*
 * Tracks one downloadable game's asset bundle: where its current version lives, whether the copy
 * on the device matches it, and how it is downloaded or loaded. The owning AssetBundleManager must
 * call Initialize first. Every state change goes back through that manager with this game's index,
 * and the manager runs the coroutines because this class is not a component. The bundle's file
 * name, URL and version are kept in PlayerPrefs under keys built from gameID, so they persist
 * between sessions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class AssetBundleGame
{
    public bool gameReleased = true;
    public string gameID = "LBPK";
    public bool unlockable = false;
    public bool gameUnlocked
    {
        // Games that are not unlockable always count as unlocked.
        get { return unlockable ? PlayerPrefs.GetInt(gameID + "_Unlocked", 0) == 1 : true; }
        private set { PlayerPrefs.SetInt(gameID + "_Unlocked", value ? 1 : 0); }
    }

    public int versionNumber = 0;

    private int gameINTID;

    private string localURL
    {
        // Holds only the file name; every use prefixes it with the persistent data path.
        get { return PlayerPrefs.GetString(gameID + " Local URL", string.Empty); }
        set { PlayerPrefs.SetString(gameID + " Local URL", value); }
    }

    private AssetBundle bundle;
    private bool isDownloading;
    private bool downloadSuccess;

    private string bundleURL;
    private int bundleVersion;

    private AssetBundleManager bundleManager;

    public void Initialize(AssetBundleManager manager, int intID)
    {
        bundleManager = manager;
        gameINTID = intID;
    }

    public void UpdateGameState()
    {
        // These values describe the copy on the device. CalculateBundleInfo then fills bundleURL
        // and bundleVersion with what should be current.
        string localBundleURL = PlayerPrefs.GetString(gameID + " Bundle URL", string.Empty);
        int localBundleVersion = PlayerPrefs.GetInt(gameID + " Bundle Version", 0);

        CalculateBundleInfo();

        bundleManager.UpdateGameDownloadState(false, gameINTID);

        // The device copy is used only if it came from the same URL, is not older, and its file
        // still exists. Example: a saved version of 3 and a current version of 4 keep the game
        // inactive until it is downloaded.
        if (localBundleURL == bundleURL
            && bundleVersion <= localBundleVersion
            && IsAssetBundleCached(localURL))
        {
            // Load local version... it's up-to-date and valid
            bundleManager.SetActive(true, gameINTID);
        }
        else
        {
            // Load streamed version... need to update
            bundleManager.SetActive(false, gameINTID);
        }
    }

    public bool DownloadGame()
    {
        // Returns false, and starts nothing, while a bundle is loaded or a download is running.
        if (bundle == null && !isDownloading)
        {
            bundleManager.StartCoroutine(LoadGameRoutine());
            return true;
        }
        return false;
    }

    public IEnumerator LoadGameRoutine()
    {
        isDownloading = true;
        downloadSuccess = false;
        bundleManager.UpdateGameDownloadState(true, gameINTID);

        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("Bundle URL", bundleURL);
        dict.Add("Bundle version", bundleVersion.ToString());
        dict.Add("Game version", versionNumber.ToString());
        FlurryAndroid.logEvent(bundleManager.assetBundleDownloadStartFlurryEvent, dict, false);

        Debug.Log("About to download " + bundleURL + " with version number: " + bundleVersion);

        // The old file is removed before retrieval. On failure, localURL is unchanged and still
        // names the deleted file, so the check below takes the error branch.
        Delete(localURL);
        yield return bundleManager.StartCoroutine(RetrieveBundle(bundleURL));

        bundleManager.UpdateGameDownloadState(false, gameINTID);

        // Success is judged by whether the file exists, since RetrieveBundle sets localURL and
        // writes the file only when the request succeeded.
        if (IsAssetBundleCached(localURL))
        {
            FlurryAndroid.logEvent(bundleManager.assetBundleDownloadSuccessFlurryEvent, dict, false);
            bundleManager.SetActive(true, gameINTID);
        }
        else
        {
            Debug.Log("Couldnt load resource");
            FlurryAndroid.logEvent(bundleManager.assetBundleDownloadFailureFlurryEvent, dict, false);

            MainMenuManager.instance.ShowErrorPopup(Localization.instance.Get(bundleManager.assetBundleDownloadErrorLocalizationID));
        }

        isDownloading = false;
    }

    public void CalculateBundleInfo()
    {
        System.Collections.ArrayList updates = MainMenuManager.instance.GetUpdateInformation(gameID);
        if (updates != null && updates.Count > 0)
        {
            // The update list is indexed by versionNumber, clamped to its last entry; for example,
            // versionNumber 5 with 3 entries uses entry 2.
            System.Collections.Hashtable currentVersionHash =
                versionNumber >= updates.Count ? (System.Collections.Hashtable)updates[updates.Count - 1] : (System.Collections.Hashtable)updates[versionNumber];

            if (currentVersionHash.Contains("AndroidURL") && currentVersionHash.Contains("BundleVersion"))
            {
                bundleURL = (string)currentVersionHash["AndroidURL"];
                bundleVersion = System.Convert.ToInt32(currentVersionHash["BundleVersion"]);
                return;
            }
        }
        // Without usable update information, the saved URL and version are used, so
        // UpdateGameState treats the device copy as current if its file exists.
        bundleURL = PlayerPrefs.GetString(gameID + " Bundle URL", string.Empty);
        bundleVersion = PlayerPrefs.GetInt(gameID + " Bundle Version", 0);
    }

    public void UnloadAssetBundle()
    {
        if (bundle != null)
        {
            // Unload(true) also unloads the objects that were loaded from the bundle.
            bundle.Unload(true);
            GameObject.Destroy(bundle);
            bundle = null;
        }
    }

    private IEnumerator RetrieveBundle(string url)
    {
        WWW www = new WWW(url);

        while (!www.isDone)
        {
            // Progress is reported each frame and once more after completion, so listeners see the
            // final value.
            bundleManager.UpdateGameDownloadProgress(www.progress, gameINTID);
            yield return null;
        }
        bundleManager.UpdateGameDownloadProgress(www.progress, gameINTID);

        if (www.error == null)
        {
            Debug.Log("Retrieved");
            // The file name is the last path segment of the URL; a URL ending in
            // /bundles/game.unity3d is saved as game.unity3d.
            string[] tmp = url.Split("/"[0]);
            localURL = tmp[tmp.Length - 1];
            // The saved URL and version describe the bundle on the device, so they change only
            // with a finished download.
            PlayerPrefs.SetString(gameID + " Bundle URL", bundleURL);
            PlayerPrefs.SetInt(gameID + " Bundle Version", bundleVersion);

            SaveBytesAsFile(Application.persistentDataPath + "/" + localURL, www.bytes);
            downloadSuccess = true;
        }
        else
        {
            downloadSuccess = false;
            Debug.Log(www.error);
        }
        www.Dispose();
    }

    public IEnumerator LoadLocalBundleRoutine()
    {
        string fPath = "file://" + Application.persistentDataPath + "/" + localURL;
        Debug.Log("Loading from local...  " + fPath);

        WWW www = new WWW(fPath);
        yield return www;

        if (www.error == null)
        {
            bundle = www.assetBundle;
            // Loads every asset in the bundle at once.
            bundle.LoadAll();
        }
        else
        {
            Debug.Log(www.error);
        }
        www.Dispose();
    }

    private void SaveBytesAsFile(string fPath, byte[] arr)
    {
        Debug.Log("Saving to:  " + fPath + "  ::  " + arr.Length);
        System.IO.File.WriteAllBytes(fPath, arr);
    }

    private void Delete(string localPath)
    {
        if (IsAssetBundleCached(localPath))
        {
            Debug.Log("Deleting asset bundle");
            System.IO.File.Delete(Application.persistentDataPath + "/" + localPath);
        }
    }

    private bool IsAssetBundleCached(string localPath)
    {
        string fullPath = Application.persistentDataPath + "/" + localPath;

        Debug.Log("Checking Asset Bundle " + fullPath);
        System.IO.FileInfo file = new System.IO.FileInfo(fullPath);
        if (file == null || !file.Exists)
        {
            return false;
        }
        return true;
    }

    public void UnlockGame()
    {
        // The flag is persisted before the check is raised, so listeners read the new state.
        gameUnlocked = true;
        bundleManager.CheckUnlockState();
    }

    public bool IsDownloading()
    {
        return isDownloading;
    }
}
