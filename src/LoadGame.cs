/*
 * Tints the character sprites black while game gameID is locked and white once it is unlocked. The
 * check runs at Start and on each onCheckUnlockState event. Clicking a locked game starts an AR
 * scan with arImageIDs. Clicking an unlocked one starts AssetBundleManager's download routine for
 * it.
 */
using UnityEngine;

public class LoadGame : MonoBehaviour
{
	public int gameID;

	public UnityEngine.Animation downloadFeedbackAnimation;
    public UIWidget[] characterSprites;
	public string[] arImageIDs = new string[] { "LBPKUnlock", "LBPKUnlockFR" };
	
	private void Awake()
	{
		AssetBundleManager.onCheckUnlockState += CheckUnlockState;
	}

	private void OnDestroy()
    {
        AssetBundleManager.onCheckUnlockState -= CheckUnlockState;
    }
	
	private void Start()
	{
		CheckUnlockState();
	}

	private void CheckUnlockState()
	{
		if(AssetBundleManager.instance == null)
		{
			return;
		}

		if(!AssetBundleManager.instance.games[gameID].gameUnlocked)
		{
			foreach(UIWidget sprite in characterSprites)
			{
				sprite.color = Color.black;
			}
		}
		else
		{
			foreach(UIWidget sprite in characterSprites)
			{
				sprite.color = Color.white;
			}
		}
	}

    private void OnClick()
    {
        // UI messages can still reach a disabled component, so clicks are ignored while it is
        // disabled.
        if(enabled)
        {
            if(!AssetBundleManager.instance.games[gameID].gameUnlocked)
            {
				MainMenuManager.instance.InitializeAR(arImageIDs, ARScanType.LBPKUnlock);
                return;
            }

            // Run on AssetBundleManager, so the download keeps going even if this button is
            // deactivated.
            AssetBundleManager.instance.StartCoroutine(AssetBundleManager.instance.TryDownloadRoutine(gameID, downloadFeedbackAnimation));
		}
    }
}
