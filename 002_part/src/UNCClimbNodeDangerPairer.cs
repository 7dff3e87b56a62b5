using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Editor tool that keeps node-to-danger links and their danger-to-node back-links consistent under
/// this object.
/// </summary>
public class UNCClimbNodeDangerPairer : MonoBehaviour
{
  /// <summary>
  /// Clean strips null entries from both link arrays, inactive children included. A null
  /// activatesDangers becomes an empty array.
  /// </summary>
  [ContextMenu("Clean")]
  private void Clean()
  {
    List<UNCClimbNode> uncClimbNodeList1 = new List<UNCClimbNode>();
    UNCClimbNode[] componentsInChildren1 = ((Component) this).GetComponentsInChildren<UNCClimbNode>(true);
    uncClimbNodeList1.AddRange((IEnumerable<UNCClimbNode>) componentsInChildren1);
    foreach (UNCClimbNode uncClimbNode in uncClimbNodeList1)
    {
      List<UNCClimbDangerFalling> climbDangerFallingList = new List<UNCClimbDangerFalling>();
      if (uncClimbNode.activatesDangers != null)
      {
        climbDangerFallingList.AddRange((IEnumerable<UNCClimbDangerFalling>) uncClimbNode.activatesDangers);
        // Removing from the end keeps the list indices equal to the array indices while entries
        // are deleted.
        for (int index = uncClimbNode.activatesDangers.Length - 1; index >= 0; --index)
        {
          if (uncClimbNode.activatesDangers[index] == null)
            climbDangerFallingList.RemoveAt(index);
        }
      }
      uncClimbNode.activatesDangers = climbDangerFallingList.ToArray();
    }
    List<UNCClimbDangerFalling> climbDangerFallingList1 = new List<UNCClimbDangerFalling>();
    UNCClimbDangerFalling[] componentsInChildren2 = ((Component) this).GetComponentsInChildren<UNCClimbDangerFalling>(true);
    climbDangerFallingList1.AddRange((IEnumerable<UNCClimbDangerFalling>) componentsInChildren2);
    foreach (UNCClimbDangerFalling climbDangerFalling in climbDangerFallingList1)
    {
      List<UNCClimbNode> uncClimbNodeList2 = new List<UNCClimbNode>();
      // activatedByNodes is not null-checked here, so it must be an array, even an empty one.
      uncClimbNodeList2.AddRange((IEnumerable<UNCClimbNode>) climbDangerFalling.activatedByNodes);
      for (int index = climbDangerFalling.activatedByNodes.Length - 1; index >= 0; --index)
      {
        if (climbDangerFalling.activatedByNodes[index] == null)
          uncClimbNodeList2.RemoveAt(index);
      }
      climbDangerFalling.activatedByNodes = uncClimbNodeList2.ToArray();
    }
  }

  /// <summary>
  /// Pair only adds back-links and skips duplicates. Links from nodes that no longer list a danger
  /// are never removed. Only active nodes are scanned, but dangers include inactive ones.
  /// </summary>
  [ContextMenu("Pair")]
  private void Pair()
  {
    List<UNCClimbNode> uncClimbNodeList = new List<UNCClimbNode>();
    UNCClimbNode[] componentsInChildren1 = ((Component) this).GetComponentsInChildren<UNCClimbNode>();
    uncClimbNodeList.AddRange((IEnumerable<UNCClimbNode>) componentsInChildren1);
    List<UNCClimbDangerFalling> climbDangerFallingList1 = new List<UNCClimbDangerFalling>();
    UNCClimbDangerFalling[] componentsInChildren2 = ((Component) this).GetComponentsInChildren<UNCClimbDangerFalling>(true);
    climbDangerFallingList1.AddRange((IEnumerable<UNCClimbDangerFalling>) componentsInChildren2);
    List<UNCClimbDangerFalling> climbDangerFallingList2 = new List<UNCClimbDangerFalling>();
    List<UNCClimbNode> uncClimbNodeList2 = new List<UNCClimbNode>();
    foreach (UNCClimbNode uncClimbNode in uncClimbNodeList)
    {
      climbDangerFallingList2.Clear();
      if (uncClimbNode.activatesDangers != null)
      {
        climbDangerFallingList2.AddRange((IEnumerable<UNCClimbDangerFalling>) uncClimbNode.activatesDangers);
        foreach (UNCClimbDangerFalling climbDangerFalling in climbDangerFallingList1)
        {
          uncClimbNodeList2.Clear();
          uncClimbNodeList2.AddRange((IEnumerable<UNCClimbNode>) climbDangerFalling.activatedByNodes);
          if (climbDangerFallingList2.Contains(climbDangerFalling) && !uncClimbNodeList2.Contains(uncClimbNode))
          {
            uncClimbNodeList2.Add(uncClimbNode);
            climbDangerFalling.activatedByNodes = uncClimbNodeList2.ToArray();
          }
        }
      }
    }
    // Flags dangers that no node will ever trigger.
    foreach (UNCClimbDangerFalling climbDangerFalling in climbDangerFallingList1)
    {
      if (climbDangerFalling.activatedByNodes.Length == 0)
        Debug.LogWarning((object) (((Object) climbDangerFalling).name + " never activate"));
    }
  }
}
