using UnityEngine;

/// <summary>
/// Counts the pickups that report to it. When all pickupsInPart are taken and the part has not
/// failed, the achievement is set.
/// </summary>
public class UNCGamePickUpTrackerPart : MonoBehaviour
{
	[SerializeField]
	private string achievement;

	public int pickupsInPart;
	public bool failed;

	private int startPickupsInPart;
	private int pickedUp;

	void Awake()
	{
		startPickupsInPart = pickupsInPart;
	}

	/// <summary>
	/// Back to the serialized count; callers that register pickups themselves add to it after
	/// this.
	/// </summary>
	public void ResetCounter()
	{
		pickupsInPart = startPickupsInPart;
		pickedUp = 0;
		failed = false;
	}

	public void ReportPickUp()
	{
		pickedUp++;

		if(!failed && pickedUp == pickupsInPart)
		{
			AchievementManager.instance.SetProgress(achievement, 1f);
		}
	}
}
