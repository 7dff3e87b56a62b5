using UnityEngine;

/// <summary>
/// Editor tool that wires the player and gizmo owner into child dangers and names them by x
/// position.
/// </summary>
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
    // Only active children are found.
    this.dangers = ((Component) this).GetComponentsInChildren<UNCClimbDangerFalling>();
    foreach (UNCClimbDangerFalling danger in this.dangers)
    {
      danger.gizmoManager = this;
      danger.player = this.player;
    }
  }

  /// <summary>
  /// Same x-ordered selection sort as the node naming, giving names like parent plus "danger_00".
  /// </summary>
  [ContextMenu("NameDangers")]
  private void NameDangers()
  {
    for (int index = 0; index < this.dangers.Length; ++index)
    {
      float x = ((Component) this.dangers[index]).transform.position.x;
      int num1 = -1;
      for (int index1 = index; index1 < this.dangers.Length; ++index1)
      {
        if ((double) ((Component) this.dangers[index1]).transform.position.x < (double) x)
        {
          x = ((Component) this.dangers[index1]).transform.position.x;
          num1 = index1;
        }
      }
      if (num1 != -1)
      {
        UNCClimbDangerFalling danger = this.dangers[index];
        this.dangers[index] = this.dangers[num1];
        this.dangers[num1] = danger;
      }
    }
    for (int index = 0; index < this.dangers.Length; ++index)
      ((Object) this.dangers[index]).name = ((Object) ((Component) this).transform.parent).name + "danger" + index.ToString("_00");
  }
}
