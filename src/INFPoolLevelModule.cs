using UnityEngine;

public class INFPoolLevelModule : INFPoolObject
{

    private INFLevelModule mModule;

    /// <summary>
    /// Resets the module after the base deposit, so it spawns its objects again when it is next
    /// withdrawn and docked, and its billboards wait for their hits again.
    /// </summary>
    public override void Deposit(bool killed)
    {
        base.Deposit(killed);
        myReset();
    }

    private void myReset()
    {
        if (!mModule)
        {
            mModule = GetComponent<INFLevelModule>();
        }
        mModule.myReset();
        foreach (INFAddSign sign in GetComponentsInChildren<INFAddSign>(true))
        {
            sign.myReset();
        }
    }
}
