using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Editor tool that builds the climb graph on the spawn markers under this object.
/// </summary>
public class UNCConnectNodes : MonoBehaviour
{
  public bool drawDangerLink;
  public bool drawPath;
  public bool drawPairDistance;
  public float pairDistance = 7f;
  [SerializeField]
  private UNCClimbNodeSpawn[] nodes;

  /// <summary>
  /// For each node, this keeps the danger nodes exactly activateDangerSteps hops away, not the
  /// nearer ones. For example, steps 3 starts from direct neighbours and expands twice. Steps of 1
  /// or less use direct neighbours, and no match leaves activatesDangers null.
  /// </summary>
  [ContextMenu("Find nodes' activatesDangers")]
  private void FindDangersToActivate()
  {
    foreach (UNCClimbNodeSpawn node in this.nodes)
    {
      List<UNCClimbNodeSpawn> uncClimbNodeSpawnList = new List<UNCClimbNodeSpawn>();
      uncClimbNodeSpawnList.AddRange((IEnumerable<UNCClimbNodeSpawn>) node.climbableNodes);
      for (int index = 1; index < node.activateDangerSteps; ++index)
        this.NodesOfNodes(ref uncClimbNodeSpawnList);
      List<UNCClimbNodeSpawn> uncClimbNodeSpawnList2 = new List<UNCClimbNodeSpawn>();
      foreach (UNCClimbNodeSpawn climbNodeSpawn in uncClimbNodeSpawnList)
      {
        if (climbNodeSpawn.hasDanger)
          uncClimbNodeSpawnList2.Add(climbNodeSpawn);
      }
      if (uncClimbNodeSpawnList2.Count > 0)
        node.activatesDangers = uncClimbNodeSpawnList2.ToArray();
      else
        node.activatesDangers = (UNCClimbNodeSpawn[]) null;
    }
  }

  /// <summary>
  /// Replaces the list with the next hop. Duplicates are kept, so the list can grow quickly with
  /// depth.
  /// </summary>
  private void NodesOfNodes(ref List<UNCClimbNodeSpawn> searchNodes)
  {
    List<UNCClimbNodeSpawn> uncClimbNodeSpawnList = new List<UNCClimbNodeSpawn>();
    foreach (UNCClimbNodeSpawn searchNode in searchNodes)
      uncClimbNodeSpawnList.AddRange((IEnumerable<UNCClimbNodeSpawn>) searchNode.climbableNodes);
    searchNodes.Clear();
    searchNodes = uncClimbNodeSpawnList;
  }

  [ContextMenu("Assign Connector To Nodes")]
  private void AssignConnector()
  {
    foreach (UNCClimbNodeSpawn climbNodeSpawn in this.nodes)
      climbNodeSpawn.connector = this;
  }

  /// <summary>
  /// Order matters here. Pairing links by sorted index, and target vectors need climbableNodes to
  /// be filled first.
  /// </summary>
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
    this.nodes = ((Component) this).GetComponentsInChildren<UNCClimbNodeSpawn>();
  }

  /// <summary>
  /// Selection sort by world x, ascending. Names are the parent's name plus "node_00", "node_01",
  /// and so on, so a parent transform is required.
  /// </summary>
  [ContextMenu("NameNodes")]
  private void NameNodes()
  {
    for (int index = 0; index < this.nodes.Length; ++index)
    {
      float x = ((Component) this.nodes[index]).transform.position.x;
      int num1 = -1;
      for (int index1 = index; index1 < this.nodes.Length; ++index1)
      {
        if ((double) ((Component) this.nodes[index1]).transform.position.x < (double) x)
        {
          x = ((Component) this.nodes[index1]).transform.position.x;
          num1 = index1;
        }
      }
      if (num1 != -1)
      {
        UNCClimbNodeSpawn node = this.nodes[index];
        this.nodes[index] = this.nodes[num1];
        this.nodes[num1] = node;
      }
    }
    for (int index = 0; index < this.nodes.Length; ++index)
      ((Object) this.nodes[index]).name = ((Object) ((Component) this).transform.parent).name + "node" + index.ToString("_00");
  }

  /// <summary>
  /// Links point only to later-indexed nodes within pairDistance. The last node is not assigned and
  /// keeps whatever array it had.
  /// </summary>
  [ContextMenu("PairNodes")]
  private void PairNodes()
  {
    for (int index1 = 0; index1 < this.nodes.Length - 1; ++index1)
    {
      List<UNCClimbNodeSpawn> climbNodeSpawnList = new List<UNCClimbNodeSpawn>();
      for (int index2 = index1 + 1; index2 < this.nodes.Length; ++index2)
      {
        if ((double) Vector3.Distance(((Component) this.nodes[index1]).transform.position, ((Component) this.nodes[index2]).transform.position) <= (double) this.pairDistance)
          climbNodeSpawnList.Add(this.nodes[index2]);
      }
      this.nodes[index1].climbableNodes = climbNodeSpawnList.ToArray();
    }
  }

  [ContextMenu("CalcNodesTargetNodes")]
  private void CalcNodes()
  {
    foreach (UNCClimbNodeSpawn node in this.nodes)
      node.CalcTargetVectors();
  }
}
