using UnityEngine;

/// <summary>
/// Strafe state shared by the players of all segments, so the sideways position carries over
/// between modules.
/// </summary>
public class UNCGamePlayerStrafeManager : MonoBehaviour
{
	public static UNCGamePlayerStrafeManager instance;

	public float strafeInputFilterStrength = 4f;

	[HideInInspector]
	public float filteredInput;
	[HideInInspector]
	public float currentVelocity;
	[HideInInspector]
	public float currentPosition;
	[HideInInspector]
	public float runLeftWeight;
	[HideInInspector]
	public float runRightWeight;

	void Awake()
	{
		if(instance != null)
		{
			Destroy(this);
			return;
		}

		instance = this;

		UNCGame.onPlayerReset += PlayerReset;
	}

	void OnDestroy()
	{
		UNCGame.onPlayerReset -= PlayerReset;
	}

	void PlayerReset()
	{
		filteredInput = 0f;
		currentVelocity = 0f;
		currentPosition = 0f;
		runLeftWeight = 0f;
		runRightWeight = 0f;
	}
}
