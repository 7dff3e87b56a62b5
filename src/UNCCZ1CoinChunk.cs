/*
 * Pairs an upper and a lower coin: Show reveals both, and Upgrade upgrades exactly one of them,
 * each with even odds.
 */
using UnityEngine;

public class UNCCZ1CoinChunk : MonoBehaviour
{
    public UNCPickUpCoin upCoin;
    public UNCPickUpCoin downCoin;

    public void Show()
    {
        upCoin.Show();
        downCoin.Show();
    }

    public void Upgrade()
    {
        bool upgradeUpCoin = UnityEngine.Random.value < 0.5f;

        if(upgradeUpCoin)
        {
            upCoin.Upgrade();
        }
        else
        {
            downCoin.Upgrade();
        }
    }
}
