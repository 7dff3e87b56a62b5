/*
 * Editor-only context menu tools for the falling dangers under this object. They gather the active
 * dangers, give each one this object as its gizmo manager along with the player reference, then
 * sort them left to right by world x and rename them to the parent's name plus "danger" and a
 * two-digit index.
 */
using UnityEngine;

public class UNCDangerName : MonoBehaviour
{
  [SerializeField]
  private UNCGamePlayerClimb player;
  [SerializeField]
  private UNCClimbDangerFalling[] dangers;
  public bool drawLinkGizmos;
  public bool drawAreaGizmos;

  [ContextMenu("FindName")]
  private void FindName()
  {
    this.FindDangers();
    this.NameDangers();
  }

  [ContextMenu("FindDangers")]
  private void FindDangers()
  {
    // Inactive dangers are neither gathered nor renamed.
    this.dangers = this.GetComponentsInChildren<UNCClimbDangerFalling>();
    foreach (UNCClimbDangerFalling danger in this.dangers)
    {
      danger.gizmoManager = this;
      danger.player = this.player;
    }
  }

  [ContextMenu("NameDangers")]
  private void NameDangers()
  {
    // Same selection sort by x as the node naming; a danger is swapped only when a later one lies
    // strictly further left.
    for (int index = 0; index < this.dangers.Length; ++index)
    {
      float x = this.dangers[index].transform.position.x;
      int minIndex = -1;
      for (int other = index; other < this.dangers.Length; ++other)
      {
        if (this.dangers[other].transform.position.x < x)
        {
          x = this.dangers[other].transform.position.x;
          minIndex = other;
        }
      }
      if (minIndex != -1)
      {
        UNCClimbDangerFalling danger = this.dangers[index];
        this.dangers[index] = this.dangers[minIndex];
        this.dangers[minIndex] = danger;
      }
    }
    for (int index = 0; index < this.dangers.Length; ++index)
      this.dangers[index].name = this.transform.parent.name + "danger" + index.ToString("_00");
  }
}
