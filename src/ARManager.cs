/*
 * Switches between a background camera and an AR camera, tells the image-tracking handlers found
 * under this object which image IDs to watch, and reacts once to a successful scan. Start maps
 * each handler by its GameObject name, then turns AR off after one second. SetCurrentScanType
 * picks which target objects are visible and what a success grants. ReportSuccess acts only while
 * isScanning is set, which ActivateAR turns on and StopScanning or a success turns off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ARManager : MonoBehaviour
{
	public GameObject arCameraObject;
	public GameObject bgCameraObject;
	public ScanImageInfo[] scanImageInfo;

	string[] currentImageIDs = new string[0];

	bool isScanning = false;

	Dictionary<string, CustomTrackableEventHandler> trackerDictionary;

	ARScanType currentScanType;

	IEnumerator Start()
	{
		trackerDictionary = new Dictionary<string, CustomTrackableEventHandler>();
		foreach (CustomTrackableEventHandler handler in GetComponentsInChildren<CustomTrackableEventHandler>(true))
		{
			// Dictionary.Add throws on a duplicate key, so handler GameObject names must be
			// unique.
			trackerDictionary.Add(handler.gameObject.name, handler);
		}

		// The AR camera stays in whatever state the scene set for this first second; DeactivateAR
		// then switches to the background camera, with currentImageIDs still empty.
		yield return new WaitForSeconds(1f);
		DeactivateAR();
	}

	public void ActivateAR()
	{
		bgCameraObject.SetActive(false);
		arCameraObject.SetActive(true);
		isScanning = true;
	}

	public void DeactivateAR()
	{
		foreach (string id in currentImageIDs)
		{
			if (trackerDictionary.ContainsKey(id)) { trackerDictionary[id].Deinitialize(); }
		}
		bgCameraObject.SetActive(true);
		arCameraObject.SetActive(false);
		currentScanType = ARScanType.None;
	}

	public void StopScanning()
	{
		isScanning = false;
	}

	public void SetTargetImage(string[] imageIDs)
	{
		currentImageIDs = imageIDs;
		foreach (string id in currentImageIDs)
		{
			// Unlike DeactivateAR, this indexes the dictionary without a ContainsKey check, so an
			// ID with no matching handler throws KeyNotFoundException.
			trackerDictionary[id].Initialize();
		}
	}

	public void ReportSuccess()
	{
		// A success counts once per ActivateAR; later reports are ignored until AR is activated
		// again.
		if (!isScanning) { return; }
		isScanning = false;
		StartCoroutine(ReportSuccessRoutine());
	}

	IEnumerator ReportSuccessRoutine()
	{
		switch (currentScanType)
		{
			case ARScanType.Tokens:
				TokenManager.instance.MadeScan();
				break;
			case ARScanType.LBPKUnlock:
				// The LBPK unlock always targets games[0].
				AssetBundleManager.instance.games[0].UnlockGame();
				break;
		}
		yield return PanelManager.instance.ActivatePanel("ARUnlockSuccess");
	}

	public void SetCurrentScanType(ARScanType scanType)
	{
		currentScanType = scanType;
		for (int i = 0; i < scanImageInfo.Length; i++)
		{
			// The scan type's numeric value indexes scanImageInfo: a type with value 1 shows the
			// roots of entry 1 and hides the roots of every other entry.
			if (i == (int)scanType)
			{
				foreach (GameObject root in scanImageInfo[i].objectRoots)
				{
					root.SetActive(true);
				}
			}
			else
			{
				foreach (GameObject root in scanImageInfo[i].objectRoots)
				{
					root.SetActive(false);
				}
			}
		}
	}

	[System.Serializable]
	public class ScanImageInfo
	{
		/// <summary>
		/// One entry per ARScanType value, in the enum's numeric order.
		/// </summary>
		public GameObject[] objectRoots;
	}
}
