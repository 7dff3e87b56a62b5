/*
 * Marks one saved flag as set whenever this object loads.
 */
using UnityEngine;

public class SetSavedBoolOnAwake : MonoBehaviour
{
    public string boolToSet;

    private void Awake()
    {
        PlayerPrefs.SetInt(boolToSet, 1);
    }
}
