/*
 * After the base deposit, calls myReset on the lamp pole component, which is fetched on first use
 * and cached.
 */
using UnityEngine;

public class INFPoolLampPole : INFPoolObject 
{

    private INFLampPole lampPole;

    public override void Deposit(bool killed)
    {
        base.Deposit(killed);
        myReset();
    }

    private void myReset()
    {
        if (!lampPole)
        {
            lampPole = GetComponent<INFLampPole>();
        }
        lampPole.myReset();
    }
}
