/*
 * On any trigger entry, logs this object's name and kills the linked run player.
 */
using UnityEngine;

public class UNCRunDangerCollider : MonoBehaviour
{
    [SerializeField] UNCGamePlayerRunBase playerControl;

    private void OnTriggerEnter()
    {
        Debug.Log(name);
        playerControl.Die(true, "Touch Danger");
    }
}
