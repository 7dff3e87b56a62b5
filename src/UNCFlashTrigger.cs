using UnityEngine;

public class UNCFlashTrigger : MonoBehaviour
{
  /// <summary>
  /// Asks the shared flash manager to flash when any collider enters this trigger.
  /// </summary>
  private void OnTriggerEnter() => UNCFlashManager.instance.Flash();
}
