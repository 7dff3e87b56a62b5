/*
 * Returns the current tier's balance settings, clamping the tier index into the bounds of the
 * tiers array.
 */
using UnityEngine;

public class UNCBalanceCategory : UNCGameModuleCategory
{
    #region Member_Methods
    public UNCBalanceModuleTier GetTier()
    {
        return tiers[Mathf.Clamp(currentTier, 0, tiers.Length - 1)].GetComponent<UNCBalanceModuleTier>();
    }
    #endregion
}
