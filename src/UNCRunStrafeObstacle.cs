using UnityEngine;

/// <summary>
/// Places its obstacle at local x of -2 or 2 (chosen at random by default) and shows it. Show and
/// Hide toggle it; poolPosition is where the pool parks it.
/// </summary>
public class UNCRunStrafeObstacle : MonoBehaviour
{
    [SerializeField] Transform obstacle;

    public Vector3 poolPosition;

    public void SetupObstacle()
    {
        SetupObstacle(Random.value < 0.5f ? -2 : 2);
    }

    public void SetupObstacle(float xPos)
    {
        Vector3 pos = Vector3.zero;
        pos.x = xPos;
        obstacle.localPosition = pos;
        Show();
    }

    public void Show()
    {
        obstacle.gameObject.SetActive(true);
    }

    public void Hide()
    {
        obstacle.gameObject.SetActive(false);
    }
}
