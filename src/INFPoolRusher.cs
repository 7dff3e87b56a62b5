using UnityEngine;

public class INFPoolRusher : INFPoolObject
{

    private INFEnemyRusher mRusher;

    /// <summary>
    /// Resets the rusher after the base deposit. The component is cached on first use.
    /// </summary>
    public override void Deposit(bool killed)
    {
        base.Deposit(killed);
        myReset();
    }

    private void myReset()
    {
        if (!mRusher)
        {
            mRusher = GetComponent<INFEnemyRusher>();
        }
        mRusher.myReset();
    }
}
