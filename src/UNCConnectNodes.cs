/*
 * Editor-only context menu tools that build the climb graph among the UNCClimbNodeSpawn children.
 * FindNamePair runs the steps in the order they depend on each other: gather the spawns, sort and
 * rename them by x, link each one to the nearby spawns after it, then have each spawn compute its
 * target vectors. FindDangersToActivate then walks these links to pick the spawns with dangers
 * that each spawn should set off.
 */
using System.Collections.Generic;
using UnityEngine;

public class UNCConnectNodes : MonoBehaviour
{
  public bool drawDangerLink;
  public bool drawPath;
  public bool drawPairDistance;
  public float pairDistance = 7f;
  [SerializeField]
  private UNCClimbNodeSpawn[] nodes;

  [ContextMenu("Find nodes' activatesDangers")]
  private void FindDangersToActivate()
  {
    foreach (UNCClimbNodeSpawn node in this.nodes)
    {
      List<UNCClimbNodeSpawn> reachedNodes = new List<UNCClimbNodeSpawn>();
      reachedNodes.AddRange(node.climbableNodes);
      // The result is only the spawns exactly activateDangerSteps links away, not the nearer ones;
      // e.g. 3 steps means two expansions past the immediate neighbours, and 1 or less keeps just
      // the neighbours. Duplicates stay in the list.
      for (int index = 1; index < node.activateDangerSteps; ++index)
        this.NodesOfNodes(ref reachedNodes);
      List<UNCClimbNodeSpawn> dangerNodes = new List<UNCClimbNodeSpawn>();
      foreach (UNCClimbNodeSpawn climbNodeSpawn in reachedNodes)
      {
        if (climbNodeSpawn.hasDanger)
          dangerNodes.Add(climbNodeSpawn);
      }
      // Spawns with no danger in reach get null instead of an empty array.
      if (dangerNodes.Count > 0)
        node.activatesDangers = dangerNodes.ToArray();
      else
        node.activatesDangers = null;
    }
  }

  private void NodesOfNodes(ref List<UNCClimbNodeSpawn> searchNodes)
  {
    List<UNCClimbNodeSpawn> nextNodes = new List<UNCClimbNodeSpawn>();
    foreach (UNCClimbNodeSpawn searchNode in searchNodes)
      nextNodes.AddRange(searchNode.climbableNodes);
    // Empties the caller's old list and then replaces it through the ref parameter with the next
    // ring of neighbours.
    searchNodes.Clear();
    searchNodes = nextNodes;
  }

  [ContextMenu("Assign Connector To Nodes")]
  private void AssignConnector()
  {
    foreach (UNCClimbNodeSpawn climbNodeSpawn in this.nodes)
      climbNodeSpawn.connector = this;
  }

  [ContextMenu("FindNamePairCalc")]
  private void FindNamePair()
  {
    this.FindNodes();
    this.NameNodes();
    this.PairNodes();
    this.CalcNodes();
  }

  [ContextMenu("FindNodes")]
  private void FindNodes()
  {
    this.nodes = this.GetComponentsInChildren<UNCClimbNodeSpawn>();
  }

  [ContextMenu("NameNodes")]
  private void NameNodes()
  {
    // Selection sort by world x: with a strict less-than, minIndex stays -1 when the current spawn
    // is already the leftmost of the rest, so nothing is swapped.
    for (int index = 0; index < this.nodes.Length; ++index)
    {
      float minX = this.nodes[index].transform.position.x;
      int minIndex = -1;
      for (int otherIndex = index; otherIndex < this.nodes.Length; ++otherIndex)
      {
        if (this.nodes[otherIndex].transform.position.x < minX)
        {
          minX = this.nodes[otherIndex].transform.position.x;
          minIndex = otherIndex;
        }
      }
      if (minIndex != -1)
      {
        UNCClimbNodeSpawn node = this.nodes[index];
        this.nodes[index] = this.nodes[minIndex];
        this.nodes[minIndex] = node;
      }
    }
    for (int index = 0; index < this.nodes.Length; ++index)
      this.nodes[index].name = this.transform.parent.name + "node" + index.ToString("_00");
  }

  [ContextMenu("PairNodes")]
  private void PairNodes()
  {
    // Links point only from each spawn to later ones in the sorted order. The last spawn is never
    // assigned, so it keeps whatever climbableNodes it had.
    for (int nodeIndex = 0; nodeIndex < this.nodes.Length - 1; ++nodeIndex)
    {
      List<UNCClimbNodeSpawn> nearNodes = new List<UNCClimbNodeSpawn>();
      for (int otherIndex = nodeIndex + 1; otherIndex < this.nodes.Length; ++otherIndex)
      {
        // Spawns whose centres are within pairDistance are linked, e.g. 7 units with the default
        // setting.
        if (Vector3.Distance(this.nodes[nodeIndex].transform.position, this.nodes[otherIndex].transform.position) <= this.pairDistance)
          nearNodes.Add(this.nodes[otherIndex]);
      }
      this.nodes[nodeIndex].climbableNodes = nearNodes.ToArray();
    }
  }

  [ContextMenu("CalcNodesTargetNodes")]
  private void CalcNodes()
  {
    foreach (UNCClimbNodeSpawn node in this.nodes)
      node.CalcTargetVectors();
  }
}
