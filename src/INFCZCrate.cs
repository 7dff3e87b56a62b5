using UnityEngine;

/// <summary>
/// CZ1 crate. Anything entering its trigger breaks it, which returns it to its pool as a kill;
/// INFPoolCZCrate pays the special power.
/// </summary>
public class INFCZCrate : MonoBehaviour {

    void OnTriggerEnter(Collider other) {
        INFPoolObject pObject = GetComponent<INFPoolObject>();
        if (pObject && pObject.inUse) {
            pObject.Deposit(true);
        }
    }

    public void myReset() {

    }
}
