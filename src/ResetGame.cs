/*
 * On click, unloads asset bundles, clears Unity's cache and starts the game update again.
 */
using UnityEngine;

public class ResetGame : MonoBehaviour
{
	void OnClick()
	{
		AssetBundleManager.instance.UnloadAssetBundles();
		Caching.CleanCache();
		AssetBundleManager.instance.UpdateGames();
	}
}
