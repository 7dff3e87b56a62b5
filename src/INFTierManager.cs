/*
 * Hands out modules from a sequence of tier pools, moving on after each tier has served its quota;
 * game start sends it back to the first tier.
 */
using UnityEngine;

public class INFTierManager : INFPool {

    [SerializeField]
    private INFPool[] tiers;
    [SerializeField]
    private int[] spawnsInTier;

    private int mCurrentTier = 0;
    private int[] mSpawnedInTier;
	
    void Awake()
    {
        mSpawnedInTier = new int[spawnsInTier.Length];
        for (int i = 0; i < mSpawnedInTier.Length; i++)
        {
            mSpawnedInTier[i] = 0;
        }
        INFGame.onInitialize += Initialize;
        INFGame.onDeinitialize += Deinitialize;
    }

    void OnDestroy()
    {
        INFGame.onInitialize -= Initialize;
        INFGame.onDeinitialize -= Deinitialize;
        Deinitialize();
    }

    void Initialize()
    {
        INFGame.onGameStart += MyReset;
    }

    void Deinitialize()
    {
        INFGame.onGameStart -= MyReset;
    }

    public override INFPoolObject Withdraw()
    {
        // Example: quotas of {2, 3} with two tiers give withdrawals 1 and 2 from tier 0 and the
        // rest from tier 1; the last tier never advances. The count rises even when the tier
        // returns null.
        if (mSpawnedInTier[mCurrentTier] == spawnsInTier[mCurrentTier] && mCurrentTier + 1 < tiers.Length)
        {
            mCurrentTier++;
        }
        mSpawnedInTier[mCurrentTier]++;
        return tiers[mCurrentTier].Withdraw();
    }

    /// <summary>
    /// Hides the base method instead of overriding it, and looks only in the current tier.
    /// </summary>
    public INFPoolObject Withdraw(INFPoolObject specific)
    {
        Debug.Log("Specific withdraw: " + specific);
        return tiers[mCurrentTier].Withdraw(specific);
    }

    protected override INFPoolObject IncreasePool()
    {
        Debug.LogError("Trying to increse " + name);
        return null;
    }

    void MyReset()
    {
        mCurrentTier = 0;
        mSpawnedInTier = new int[spawnsInTier.Length];
        for (int i = 0; i < mSpawnedInTier.Length; i++)
        {
            mSpawnedInTier[i] = 0;
        }
    }
}
