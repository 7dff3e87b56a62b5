using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps the state of the downloadable games and is reached through the static instance set in
/// Awake. It is kept across scene loads, so a game scene can still unlock a game; the copy that a
/// later load of the menu scene brings removes itself. Subscribers listen to the static events,
/// each raised with the int game ID, the index into games.
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
	public AssetBundleGame[] games;
	public float pointsToUnlockGame;

	public string assetBundleDownloadStartFlurryEvent = "Asset Bundle Download Start";
	public string assetBundleDownloadSuccessFlurryEvent = "Asset Bundle Download Success";
	public string assetBundleDownloadFailureFlurryEvent = "Asset Bundle Download Failure";
	public string assetBundleDownloadErrorLocalizationID;

	/// <summary>
	/// Shown while TryDownloadRoutine waits for a DownloadConfirmationButton.
	/// </summary>
	public string downloadConfirmationPanel = "DownloadConfirmation";

	private TryDownloadState tryDownloadState;

	public static AssetBundleManager instance;
	public static event GameStateHandler onGameStateHandler;
	public static event CheckUnlockStateHandler onCheckUnlockState;
	public static event DownloadStateHandler onDownloadStateChange;
	public static event DownloadProgressHandler onDownloadProgress;

	private void Awake()
	{
		if(instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		for(int i = 0; i < games.Length; i++)
		{
			games[i].Initialize(this, i);
		}
	}

	/// <summary>
	/// Works out every game's state against the update information, then its unlock state.
	/// </summary>
	public void UpdateGames()
	{
		foreach(AssetBundleGame game in games)
		{
			game.UpdateGameState();
		}
		CheckUnlockState();
	}

	public void UnloadAssetBundles()
	{
		foreach(AssetBundleGame game in games)
		{
			game.UnloadAssetBundle();
		}
	}

	/// <summary>
	/// Asks for confirmation on the confirmation panel, then downloads the game on yes and plays
	/// the feedback animation. A game that is already downloading is left alone.
	/// </summary>
	public IEnumerator TryDownloadRoutine(int gameID, Animation downloadFeedbackAnimation)
	{
		if(games[gameID].IsDownloading())
		{
			yield break;
		}
		tryDownloadState = TryDownloadState.Waiting;
		string lastPanel = PanelManager.instance.currentPanel;
		PanelManager.instance.ActivatePanel(downloadConfirmationPanel);
		while(tryDownloadState == TryDownloadState.Waiting)
		{
			yield return null;
		}
		PanelManager.instance.ActivatePanel(lastPanel);
		if(tryDownloadState == TryDownloadState.Yes && games[gameID].DownloadGame())
		{
			downloadFeedbackAnimation.Play();
		}
	}

	public void ReportTryDownloadState(TryDownloadState state)
	{
		tryDownloadState = state;
	}

	/// <summary>
	/// Active means the game's bundle is on the device and up to date: it is loaded from its file
	/// again. Otherwise a loaded bundle is let go, so that DownloadGame can fetch the new one.
	/// </summary>
	public void SetActive(bool state, int gameID)
	{
		games[gameID].UnloadAssetBundle();
		if(state)
		{
			StartCoroutine(games[gameID].LoadLocalBundleRoutine());
		}
		if(onGameStateHandler != null)
		{
			onGameStateHandler(state, gameID);
		}
	}

	public void UpdateGameDownloadState(bool isDownloading, int gameID)
	{
		if(onDownloadStateChange != null)
		{
			onDownloadStateChange(isDownloading, gameID);
		}
	}

	public void UpdateGameDownloadProgress(float progress, int gameID)
	{
		if(onDownloadProgress != null)
		{
			onDownloadProgress(progress, gameID);
		}
	}

	public void CheckUnlockState()
	{
		if(onCheckUnlockState != null)
		{
			onCheckUnlockState();
		}
	}

	public enum TryDownloadState
	{
		Waiting,
		Yes,
		No
	}

	public delegate void GameStateHandler(bool gameState, int gameID);
	public delegate void CheckUnlockStateHandler();
	public delegate void DownloadStateHandler(bool isDownloading, int gameID);
	public delegate void DownloadProgressHandler(float progress, int gameID);
}
