/*
 * Randomizes a climb module for one tier: a share of its falling dangers and of its toggling nodes
 * stay enabled, a share of its pickups stay visible with a chance of a coin upgrade, and every
 * node gets extra stable time. Each share is the ceiling of count times fill, drawn without
 * repeats by removing random entries from a working list; entries left undrawn are switched off.
 * GetModule records the module's dangers, which CheckActivateDanger later reads, so GetModule must
 * run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class UNCClimbModuleTier : UNCGameModuleTier
{
    #region Member_Fields
    [SerializeField]
    private float dangerFill;
    [SerializeField]
    private float toggleFill;

    [SerializeField]
    private float pickUpFill;
    [SerializeField]
    private float coinUpgradeChance;

    [SerializeField]
    private float extraNodeStableTime;

    [SerializeField]
    private float closestRockDistance;


    private UNCClimbNode[] usingNodes;
    private UNCClimbDangerFalling[] usingDangers;
    #endregion

    #region Member_Methods
    /// <summary>
    /// Refuses activation while any already active danger of this module lies closer than
    /// closestRockDistance along x; y and z are ignored.
    /// </summary>
    public bool CheckActivateDanger(UNCClimbDangerFalling danger)
    {
        float x = danger.transform.position.x;

        foreach (UNCClimbDangerFalling item in usingDangers)
        {
            if (item.dangerActive)
            {
                if (Mathf.Abs(item.transform.position.x - x) < closestRockDistance)
                {
                    Debug.Log("Active danger(" + item.name + ") prevents danger(" + danger.name + ") from activating");
                    return false;
                }
            }
        }

        return true;
    }

    public override UNCGameModuleBase GetModule()
    {
        UNCGameModuleClimb climbModule = base.GetModule().GetComponent<UNCGameModuleClimb>();

        usingDangers = climbModule.dangers;

        int totalDangers = usingDangers.Length;

        // Despite the name, these are the dangers that are kept: 10 dangers at dangerFill 0.25
        // give ceil(2.5) = 3 drawn out and left active, while the 7 still in the list are turned
        // off.
        int dangersToRemove = Mathf.CeilToInt(totalDangers * dangerFill);

        List<UNCClimbDangerFalling> dangerCopy = new List<UNCClimbDangerFalling>();
        dangerCopy.AddRange(usingDangers);

        foreach (var item in dangerCopy)
        {
            item.activeInTier = true;
        }

        for (int i = 0; i < dangersToRemove; i++)
        {
            // The upper bound shrinks with each removal so it always matches the list's current
            // count, since the int Random.Range excludes its maximum.
            dangerCopy.RemoveAt(Random.Range(0, totalDangers - i));
        }

        foreach (var item in dangerCopy)
        {
            item.activeInTier = false;
        }

        usingNodes = climbModule.climbNodes;

        List<UNCClimbNode> togList = new List<UNCClimbNode>();

        foreach (var item in usingNodes)
        {
            item.currentTier = this;
            if (item.canToggle)
            {
                togList.Add(item);
            }
        }

        int totalToggles = togList.Count;
        int togglesToDisable = Mathf.CeilToInt(totalToggles * toggleFill);

        foreach (var item in togList)
        {
            item.SetToggling(true);
        }

        for (int i = 0; i < togglesToDisable; i++)
        {
            togList.RemoveAt(Random.Range(0, totalToggles - i));
        }

        foreach (var item in togList)
        {
            item.SetToggling(false);
        }

        List<UNCClimbNode> pickList = new List<UNCClimbNode>();
        pickList.AddRange(usingNodes);   
        int totalPicks = pickList.Count;
        int	picksToRemove = Mathf.CeilToInt(totalPicks * pickUpFill);

        foreach (var item in pickList)
        {
            if (item.canSpawnCoin)
            {
                item.ShowPickUp();
            }
        }

        // Drawn pickups keep the state set above and may be upgraded. Every undrawn node,
        // including ones that cannot spawn coins, is hidden unless its upgrade is forced.
        for (int i = 0; i < picksToRemove; i++)
        {
            int index = Random.Range(0, totalPicks - i);
            if (Random.value < coinUpgradeChance)
            {
                pickList[index].pickup.Upgrade();
            }
            pickList.RemoveAt(index);
        }

        foreach (var item in pickList)
        {
            if (!item.pickup.GetUpgradeForced())
            {
                item.HidePickUp();
            }

        }

        foreach (var item in usingNodes)
        {
            item.SetExtraStableTime(extraNodeStableTime);
        }

        return climbModule;
    }
    #endregion
}
