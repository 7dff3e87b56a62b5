/*
 * Editor-only context menu tools that keep nodes and falling dangers under this object linked in
 * both directions. Clean removes null entries from each node's activatesDangers and each danger's
 * activatedByNodes. Pair adds every active node to the activatedByNodes of each danger it lists,
 * and then warns about dangers that no node triggers. Pair only appends and never removes a node
 * from a danger's list.
 */
using System.Collections.Generic;
using UnityEngine;

public class UNCClimbNodeDangerPairer : MonoBehaviour
{
  [ContextMenu("Clean")]
  private void Clean()
  {
    List<UNCClimbNode> allNodes = new List<UNCClimbNode>();
    // Includes inactive children, unlike Pair, which gathers only active nodes.
    allNodes.AddRange(GetComponentsInChildren<UNCClimbNode>(true));
    foreach (UNCClimbNode uncClimbNode in allNodes)
    {
      List<UNCClimbDangerFalling> keptDangers = new List<UNCClimbDangerFalling>();
      if (uncClimbNode.activatesDangers != null)
      {
        keptDangers.AddRange(uncClimbNode.activatesDangers);
        // Walks backwards so that each RemoveAt on the copy still hits the same position as the
        // original array; removing later items leaves earlier indices unchanged.
        for (int index = uncClimbNode.activatesDangers.Length - 1; index >= 0; --index)
        {
          if (uncClimbNode.activatesDangers[index] == null)
            keptDangers.RemoveAt(index);
        }
      }
      // A node whose list was null ends up with an empty array.
      uncClimbNode.activatesDangers = keptDangers.ToArray();
    }
    List<UNCClimbDangerFalling> allDangers = new List<UNCClimbDangerFalling>();
    allDangers.AddRange(GetComponentsInChildren<UNCClimbDangerFalling>(true));
    foreach (UNCClimbDangerFalling climbDangerFalling in allDangers)
    {
      List<UNCClimbNode> keptNodes = new List<UNCClimbNode>();
      keptNodes.AddRange(climbDangerFalling.activatedByNodes);
      for (int index = climbDangerFalling.activatedByNodes.Length - 1; index >= 0; --index)
      {
        if (climbDangerFalling.activatedByNodes[index] == null)
          keptNodes.RemoveAt(index);
      }
      climbDangerFalling.activatedByNodes = keptNodes.ToArray();
    }
  }

  [ContextMenu("Pair")]
  private void Pair()
  {
    List<UNCClimbNode> activeNodes = new List<UNCClimbNode>();
    // Only active nodes are paired; dangers are gathered whether active or not.
    activeNodes.AddRange(GetComponentsInChildren<UNCClimbNode>());
    List<UNCClimbDangerFalling> allDangers = new List<UNCClimbDangerFalling>();
    allDangers.AddRange(GetComponentsInChildren<UNCClimbDangerFalling>(true));
    List<UNCClimbDangerFalling> nodeDangers = new List<UNCClimbDangerFalling>();
    List<UNCClimbNode> activatingNodes = new List<UNCClimbNode>();
    foreach (UNCClimbNode uncClimbNode in activeNodes)
    {
      nodeDangers.Clear();
      if (uncClimbNode.activatesDangers != null)
      {
        nodeDangers.AddRange(uncClimbNode.activatesDangers);
        foreach (UNCClimbDangerFalling climbDangerFalling in allDangers)
        {
          activatingNodes.Clear();
          activatingNodes.AddRange(climbDangerFalling.activatedByNodes);
          // The Contains check stops a node from being added twice when Pair is run again.
          if (nodeDangers.Contains(climbDangerFalling) && !activatingNodes.Contains(uncClimbNode))
          {
            activatingNodes.Add(uncClimbNode);
            climbDangerFalling.activatedByNodes = activatingNodes.ToArray();
          }
        }
      }
    }
    foreach (UNCClimbDangerFalling climbDangerFalling in allDangers)
    {
      // Flags dangers left with no node that triggers them.
      if (climbDangerFalling.activatedByNodes.Length == 0)
        Debug.LogWarning(climbDangerFalling.name + " never activate");
    }
  }
}
