/*
 * Configures a balance module from one tier's settings. Fetching a module assigns it a randomly
 * chosen blow zone. It also pushes this tier's danger tilt, health, run speed and top-tier flag
 * into the shared player control, which SetUpPlayerControl can also do on its own.
 */
using UnityEngine;

public class UNCBalanceModuleTier : UNCGameModuleTier
{
    #region Member_Fields
    [SerializeField]
    private UNCGamePlayerBalance playerControl;
    [SerializeField]
    private UNCBalanceBlowZone[] blowZones;

    [SerializeField]
    private bool highestTier;

    [SerializeField]
    private float dangerTilt = 0.5f;
    [SerializeField]
    private float health = 1;
    [SerializeField]
    private float runSpeed = 5;
    #endregion

    #region Member_Methods
    public override UNCGameModuleBase
        GetModule()
    {
        UNCBalanceModuleCombined module = base.GetModule().GetComponent<UNCBalanceModuleCombined>();
        module.blowZone = blowZones[Random.Range(0, blowZones.Length)];

        playerControl.SetDifficulty(dangerTilt, health, runSpeed, highestTier);

        return module;
    }

    public UNCBalanceBlowZone GetBlowZone()
    {
        // Draws independently of GetModule, so the zone returned here may differ from the one
        // assigned to the module.
        return blowZones[Random.Range(0, blowZones.Length)];
    }

    public void SetUpPlayerControl()
    {
        playerControl.SetDifficulty(dangerTilt, health, runSpeed, highestTier);
    }
    #endregion
}
