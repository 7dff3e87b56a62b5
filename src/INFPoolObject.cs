using UnityEngine;

/// <summary>
/// An object an INFPool hands out. inUse marks it as checked out; loadOnAwake places a level module
/// at setup, before any withdrawal.
/// </summary>
public class INFPoolObject : MonoBehaviour {

    public bool inUse;
    public INFPool pool;
    public bool loadOnAwake;

    /// <summary>
    /// Returns the object to its pool: free again and hidden, with its grab target UI. killed tells
    /// a kill from a plain removal; subclasses reset their component on either.
    /// </summary>
    public virtual void Deposit(bool killed) {
        inUse = false;
        INFGrabbable grabbable = GetComponent<INFGrabbable>();
        if (grabbable && grabbable.targetUI) {
            grabbable.targetUI.gameObject.SetActive(false);
        }
        gameObject.SetActive(false);
    }
}
