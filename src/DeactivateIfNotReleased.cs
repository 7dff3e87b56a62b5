/*
 * Hides its GameObject at Start when AssetBundleManager marks game gameIntID as not released.
 */
using UnityEngine;

public class DeactivateIfNotReleased : MonoBehaviour
{
    public int gameIntID;

    // Use this for initialization
    private void Start()
    {
        if(!AssetBundleManager.instance.games[gameIntID].gameReleased)
        {
            gameObject.SetActive(false);
        }
    }
}
