using UnityEngine;

/// <summary>
/// Holds a time scale override, e.g. the faster climb. A pause sets Time.timeScale to 0 on its own;
/// on unpause the override is put back. A player reset drops it.
/// </summary>
public class UNCTimeScaleController : MonoBehaviour
{
	public static UNCTimeScaleController instance;

	private bool overriding;
	private float overrideScale = 1f;

	void Awake()
	{
		if(instance != null)
		{
			Destroy(this);
			return;
		}

		instance = this;

		UNCGameManager.onUnpause += Unpause;
		UNCGame.onPlayerReset += CancelOverride;
	}

	void OnDestroy()
	{
		UNCGameManager.onUnpause -= Unpause;
		UNCGame.onPlayerReset -= CancelOverride;
	}

	public void SetOverride(float timeScale)
	{
		overriding = true;
		overrideScale = timeScale;
		Time.timeScale = timeScale;
	}

	public void CancelOverride()
	{
		overriding = false;
		overrideScale = 1f;
		// Left alone while paused; the unpause sets it to 1.
		if(Time.timeScale != 0f)
		{
			Time.timeScale = 1f;
		}
	}

	void Unpause()
	{
		if(overriding)
		{
			Time.timeScale = overrideScale;
		}
	}
}
