/*
 * Sends a lamp pole back to its pool when any collider enters its trigger.
 */
using UnityEngine;

public class INFLampPole : MonoBehaviour 
{
    private INFPoolObject mPObj;

    void OnTriggerEnter(Collider other)
    {
        // Deposits as killed unless the entering collider is tagged INFAMOUS LampPoleDestroyer.
        Break(!other.CompareTag("INFAMOUS LampPoleDestroyer"));
    }

    public void Break(bool killed)
    {
        if (!mPObj)
        {
            mPObj = GetComponent<INFPoolObject>();
        }
        if (mPObj && mPObj.inUse)
        {
            mPObj.Deposit(killed);
        }
    }

    public void myReset()
    {

    }
}
