/*
 * Keeps the first instance in the static instance field; a later copy destroys only its component
 * in Awake.
 */
using UnityEngine;

public class UNCDrakeVocalManager : MonoBehaviour
{
  public static UNCDrakeVocalManager instance;

  private void Awake()
  {
    if (UNCDrakeVocalManager.instance != null)
      Object.Destroy(this);
    else
      UNCDrakeVocalManager.instance = this;
  }

  public void DrakeSay(BaseSFX sfx)
  {
  }
}
