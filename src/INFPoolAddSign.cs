/*
 * Pool object that resets the INFAddSign on its GameObject whenever it is deposited, caching the
 * lookup.
 */
using UnityEngine;

public class INFPoolAddSign : INFPoolObject
{
    INFAddSign addSign;
    public override void Deposit(bool killed)
    {
        base.Deposit(killed);
        myReset();
    }

    void myReset()
    {
        if (!addSign)
        {
            addSign = GetComponent<INFAddSign>();
        }

        addSign.myReset();
    }
}
