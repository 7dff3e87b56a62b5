/*
 * Runs a balance section where the character leans left or right and must be kept upright until
 * the section ends. SetDifficulty and SetUpPlayer prepare the state. EnterControl and ExitControl
 * ease strafe input in and out, and ActOnInput runs each frame in between. In it, input moves
 * upperTilt, upperTilt drags lowerTilt, and their sum realTilt drains or refills health and drives
 * four blended lean clips and the camera roll. Too much tilt or empty health starts a fall to one
 * side, and the splash and Die follow once that clip has ended.
 */
using UnityEngine;

public class UNCGamePlayerBalance : UNCGamePlayer {
	public float lowerTiltMod = 3f;
	public float lowerTiltForceMin;
	public float lowerTiltForceMax = 10f;
	
    [SerializeField]
    private string perfectBalanceAchievement;
    [SerializeField]
    private string recoverBalanceAchievement;
	[SerializeField]
	private float startSpeed = 1f;
	[SerializeField]
	private float inputFilterStrength = 4f;
	[SerializeField]
	private float resetTiltSpeed = 4f;
	[SerializeField]
	private float maxTiltBlend = 0.9f;
	[SerializeField]
	private float upperEffectLowerFactor = 0.5f;
	[SerializeField]
	private float startHealth = 1f;
	[SerializeField]
	private float dangerTilt = 0.5f;
	[SerializeField]
	private bool immortal = false;
	[SerializeField]
	private bool invertCameraTilt = false;
	[SerializeField]
	private float instaKillTilt;
	[SerializeField]
	private Transform drakeRoot;
	[SerializeField]
	private Transform cameraTarget;
	[SerializeField]
	private Vector3 cameraTiltMax;
    [SerializeField]
    private float tiltBlendMaxTreshold = 10f;
    [SerializeField]
    private float horizontalInputFactor = 1f;
	
	private bool highestTier = false;
	private bool panicing = false;
	private enum deaths {
		none,
		left,
		right
	};
	public float runSpeedInOut = 0;
	private float runSpeed = 0;
	/// <summary>
	/// Only SetDifficulty assigns health; SetUpPlayer leaves it alone, and UpdateHealth clamps it
	/// to 0..startHealth on every frame.
	/// </summary>
	private float health;
	private float realTilt;
	public Transform playerAnchor;
	private float upperTilt = 0f;	//-1 is max left, 1 is max right
	private float upperFilteredInput;
	private float upperChangeSpeed;
	private float upperRightWeight;
	private float upperLeftWeight;
	private float lowerRightWeight;
	private float lowerLeftWeight;
	private float lowerTilt = 0f;	//-1 is max left, 1 is max right
	private float lowerFilteredInput;
	private float lowerChangeSpeed;
	private deaths dying = deaths.none;
	private bool playedDeath = false;

	public void SetDifficulty(float dangerTilt, float health, float runSpeed, bool highestTier) {
		this.highestTier = highestTier;
		this.dangerTilt = dangerTilt;
		this.runSpeed = runSpeed;
		this.health = health;
	}
	/// <summary>
	/// Resets every tilt value and smoothing velocity, then starts all four lean clips at weight 0
	/// so BlendTilt only has to change weights.
	/// </summary>
	public void SetUpPlayer() {
		playedDeath = false;
		panicing = false;
		realTilt = 0f;
		upperTilt = 0f;
		upperFilteredInput = 0f;
		upperChangeSpeed = 0f;
		lowerTilt = 0f;
		lowerFilteredInput = 0f;
		lowerChangeSpeed = 0f;
		
		UNCGamePlayerAnimation.instance.balance.weight = 0f;
		UNCGamePlayerAnimation.instance.balanceLowRight.weight = 0f;
		UNCGamePlayerAnimation.instance.balanceLowLeft.weight = 0f;
		UNCGamePlayerAnimation.instance.balanceHighLeft.weight = 0f;
		UNCGamePlayerAnimation.instance.balanceHighRight.weight = 0f;
		
		UNCGamePlayerAnimation.instance.balanceLowRight.Play();
		UNCGamePlayerAnimation.instance.balanceLowLeft.Play();
		UNCGamePlayerAnimation.instance.balanceHighLeft.Play();
		UNCGamePlayerAnimation.instance.balanceHighRight.Play();
		
		dying = deaths.none;
		cameraTarget.localEulerAngles = Vector3.zero;
	}
	public void StartBalance() {
		UNCGamePlayerAnimation.instance.balance.weight = 1f;
		UNCGamePlayerAnimation.instance.balanceLowRight.Play();
	}
	public void StopBalance() {
		UNCGamePlayerAnimation.instance.balance.weight = 0f;
	}
    /// <summary>
    /// Strafe input is scaled by 1 - moduleProgression, so it has full effect at 0 and none at 1,
    /// which settles the character onto the anchor.
    /// </summary>
    public override float EnterControl(float moduleProgression) {
        BlendTilt();
        Vector3 offset = Vector3.zero;
        Strafe(ref offset, (1- moduleProgression));
        // drakeRoot turns toward the target from where it stands and pitch is zeroed so only yaw
        // and roll remain; only then is it moved onto the target.
        drakeRoot.LookAt(playerAnchor.position + offset);
        Vector3 eulers = drakeRoot.localEulerAngles;
        eulers.x = 0;
        drakeRoot.localEulerAngles =  eulers;
        drakeRoot.position = playerAnchor.position + offset;
        return 0f;
    }
    public bool GetDying() {
		return (dying != deaths.none);
	}
    /// <summary>
    /// Returns 1 while a fall is under way and 0 otherwise. The steps run in a fixed order: input
    /// sets upperTilt, upperTilt pushes lowerTilt, both are summed, and only that sum feeds health,
    /// weights and camera.
    /// </summary>
    public override float  ActOnInput(float moduleProgression) {
		if (dying != deaths.none) {
			// The splash and Die wait until the fall clip for that side has played to its end, and
			// playedDeath lets them run only once.
			if (!playedDeath && (dying == deaths.left && UNCGamePlayerAnimation.instance.balanceFallLeft.time >= UNCGamePlayerAnimation.instance.balanceFallLeft.length
							|| dying == deaths.right && UNCGamePlayerAnimation.instance.balanceFallRight.time >= UNCGamePlayerAnimation.instance.balanceFallRight.length)) {
				playedDeath = true;
				UNCGameAudioManager.instance.sfxBalanceSplash.Play();
				Die("Bad Balance");
			}
			UNCScoreManager.instance.HandleKill();
			return 1;
		} else {
			Tilt();
			UpperModLowerTilt();
			SetRealTilt();
			UpdateHealth();
			BlendTilt();
			TiltCamera();
			drakeRoot.LookAt(playerAnchor.position);
			Vector3 eulers = drakeRoot.localEulerAngles;
			eulers.x = 0;
			drakeRoot.localEulerAngles = eulers;
			drakeRoot.position = playerAnchor.position;
		}
		return 0f;
    }
    /// <summary>
    /// Works like ActOnInput, but both tilts fade toward zero instead of following input, and
    /// strafe input grows with moduleProgression.
    /// </summary>
    public override float  ExitControl(float moduleProgression) {
		if (dying != deaths.none) {
			// As in ActOnInput, the splash and Die run once after the fall clip ends, guarded by
			// playedDeath.
			if (dying == deaths.left && UNCGamePlayerAnimation.instance.balanceFallLeft.time >= UNCGamePlayerAnimation.instance.balanceFallLeft.length
							|| dying == deaths.right && UNCGamePlayerAnimation.instance.balanceFallRight.time >= UNCGamePlayerAnimation.instance.balanceFallRight.length) {
				if (!playedDeath) {
					playedDeath = true;
					UNCGameAudioManager.instance.sfxBalanceSplash.Play();
					Die("Bad Balance");
				}
			}
			UNCScoreManager.instance.HandleKill();
			return 1;
		} else {
            Vector3 offset = Vector3.zero;
			Strafe(ref offset, moduleProgression);
			FadeTilt();
			SetRealTilt();
			BlendTilt();
			TiltCamera();
            drakeRoot.LookAt(playerAnchor.position + offset);
            Vector3 eulers = drakeRoot.localEulerAngles;
            eulers.x = 0;
            drakeRoot.localEulerAngles = eulers;
            drakeRoot.position = playerAnchor.position + offset;
		}
		return 0f;
    }
    public void EvaluateRun() {
		if(highestTier){
			AchievementManager.instance.SetProgress(perfectBalanceAchievement, 1f);
		}
    }
	public float GetSpeed() {
		return runSpeed;
	}
	/// <summary>
	/// Health changes each second by how far |realTilt| lies from dangerTilt. With realTilt 0.7,
	/// dangerTilt 0.5 and a 0.02 s frame, delta is 0.2 and health loses 0.004. With realTilt 0.3 it
	/// gains 0.004 instead.
	/// </summary>
	private void UpdateHealth() {
		float delta = Mathf.Abs(realTilt) - dangerTilt;
		health -= delta * Time.deltaTime;
		health = Mathf.Clamp(health, 0f, startHealth);
		// A fall starts when health is empty or |realTilt| passes instaKillTilt. It goes left for
		// negative tilt and right otherwise.
		if (health == 0f || Mathf.Abs(realTilt) - instaKillTilt > 0) {
			DieFall(realTilt < 0f ? deaths.left : deaths.right);
		}
		// The panic voice is triggered on every frame that tilt stays past dangerTilt. The first
		// frame back within it clears panicing and grants the recover achievement.
		if (delta > 0) {
			panicing = true;
			UNCGameAudioManager.instance.voBalancePanic.Play();
		} else if (panicing) {
			panicing = false;
			AchievementManager.instance.SetProgress(recoverBalanceAchievement, 1f);
		}
	}
	private void DieFall(deaths death) {
		if (immortal) {
			return;
		}
		SpecialPowerManager.instance.BlockSpecialPower ();
        dying = death;
		if (dying == deaths.left) {
			UNCGamePlayerAnimation.instance.balanceFallLeft.CrossFade();
		} else {
			UNCGamePlayerAnimation.instance.balanceFallRight.CrossFade();
		}
	}
	
	/// <summary>
	/// Pushes lowerTilt from outside the input loop, clamped to ±maxTiltBlend. BlendTilt and
	/// TiltCamera still read the old realTilt, which SetRealTilt recomputes on the next ActOnInput
	/// or ExitControl.
	/// </summary>
	public void AddExternalTilt(float power) {
		lowerTilt = Mathf.Clamp(lowerTilt + power, -maxTiltBlend, maxTiltBlend);
		BlendTilt();
		TiltCamera();
	}
	
	/// <summary>
	/// Input passes SmoothDamp (0.1 s smoothing, speed cap 8) and then a Lerp with factor deltaTime
	/// * inputFilterStrength. At 0.02 s and strength 4, upperTilt closes 8% of the gap per frame.
	/// </summary>
	private void Tilt() {
		//similar as in run
		upperFilteredInput = Mathf.SmoothDamp(upperFilteredInput, InputManager.instance.horizontalInputNoDeadzone, ref upperChangeSpeed, 0.1f, 8f);
        upperTilt = Mathf.Lerp(upperTilt, upperFilteredInput, Time.deltaTime * inputFilterStrength);
        upperTilt = Mathf.Clamp(upperTilt, -maxTiltBlend, maxTiltBlend);
	}
	private void FadeTilt () {
		upperFilteredInput = Mathf.SmoothDamp(upperFilteredInput, 0, ref upperChangeSpeed, 0.1f, 8f);
        upperTilt = Mathf.Lerp(upperTilt, upperFilteredInput, Time.deltaTime * resetTiltSpeed);
        upperTilt = Mathf.Clamp(upperTilt, -maxTiltBlend, maxTiltBlend);
		lowerFilteredInput = Mathf.SmoothDamp(lowerFilteredInput, 0, ref lowerChangeSpeed, 0.1f, 8f);
        lowerTilt = Mathf.Lerp(lowerTilt, lowerFilteredInput, Time.deltaTime * resetTiltSpeed);
        lowerTilt = Mathf.Clamp(lowerTilt, -maxTiltBlend, maxTiltBlend);
	}
	private void UpperModLowerTilt() {
		//upper tilt adds influence on lower tilt (to make it impossible to perfect balance)
		lowerTilt += upperEffectLowerFactor * upperTilt * Time.deltaTime;
        lowerTilt = Mathf.Clamp(lowerTilt, -maxTiltBlend, maxTiltBlend);
	}
	private void SetRealTilt() {
        //player tilt is a combination of player body and player head
		realTilt = lowerTilt + upperTilt;
	}
	private void BlendTilt() {
        //blend between the 4 rotation animations
        upperRightWeight = 0f;
        upperLeftWeight = 0f;
        lowerRightWeight = 0f;
        lowerLeftWeight = 0f;
        // A positive realTilt weights both right clips with realTilt, and anything else weights
        // both left clips with -realTilt. At 0, all four weights are 0.
        if (realTilt > 0f) {
            upperRightWeight = realTilt;
			lowerRightWeight = realTilt;
        }
        else {
			upperLeftWeight = -realTilt;
			lowerLeftWeight = -realTilt;
        }
		UNCGamePlayerAnimation.instance.balanceLowRight.weight = lowerRightWeight;
		UNCGamePlayerAnimation.instance.balanceLowLeft.weight = lowerLeftWeight;
		UNCGamePlayerAnimation.instance.balanceHighLeft.weight = upperLeftWeight;
		UNCGamePlayerAnimation.instance.balanceHighRight.weight = upperRightWeight;
	}
	private void TiltModSpeed() {
		runSpeed = startSpeed * (1f - Mathf.Abs(lowerTilt));
	}
	/// <summary>
	/// With invertCameraTilt false the sign is flipped, so realTilt 0.5 and cameraTiltMax (0,0,20)
	/// give (0,0,-10).
	/// </summary>
	private void TiltCamera() {
		cameraTarget.localEulerAngles = cameraTiltMax * realTilt * (invertCameraTilt ? 1:-1);
	}
    public override void SetRunning(bool state) {
        if (!state && isRunning) {	//stop running
            isRunning = state;
        }
        else if (state && !isRunning) {	//start running
            isRunning = state;
        }
    }
    /// <summary>
    /// Strafe state lives on the shared UNCGamePlayerStrafeManager. Scaled input is smoothed into
    /// filteredInput, currentPosition is lerped toward it, and the offset along playerAnchor.right
    /// is added to the caller's vector. This frame's change in position then feeds Tilt.
    /// </summary>
    public void Strafe(ref Vector3 offset, float strafeFactor) {
        UNCGamePlayerStrafeManager.instance.filteredInput = Mathf.SmoothDamp(UNCGamePlayerStrafeManager.instance.filteredInput, InputManager.instance.horizontalInputNoDeadzone*horizontalInputFactor * strafeFactor, ref UNCGamePlayerStrafeManager.instance.currentVelocity, 0.1f, 8f);
        float oldStrafePos = UNCGamePlayerStrafeManager.instance.currentPosition;
        UNCGamePlayerStrafeManager.instance.currentPosition = Mathf.Lerp(UNCGamePlayerStrafeManager.instance.currentPosition, UNCGamePlayerStrafeManager.instance.filteredInput, Time.deltaTime * UNCGamePlayerStrafeManager.instance.strafeInputFilterStrength);
        offset += playerAnchor.right * UNCGamePlayerStrafeManager.instance.currentPosition;
        float positionChange = (UNCGamePlayerStrafeManager.instance.currentPosition - oldStrafePos);
        Tilt(positionChange);
    }
    /// <summary>
    /// A strafe rate of tiltBlendMaxTreshold units per second gives full weight. A change of 0.05
    /// with threshold 10 in a 0.02 s frame gives 0.05 / 0.2 = 0.25, so runRight is 0.25 and runLeft
    /// is 0.
    /// </summary>
    public void Tilt(float posChange) {
        float speed = Mathf.Clamp(posChange / (tiltBlendMaxTreshold * Time.deltaTime), -1f, 1f);
		if (speed < 0) {
			UNCGamePlayerStrafeManager.instance.runLeftWeight = -speed;
			UNCGamePlayerStrafeManager.instance.runRightWeight = 0f;
		}
		else {
			UNCGamePlayerStrafeManager.instance.runLeftWeight = 0f;
			UNCGamePlayerStrafeManager.instance.runRightWeight = speed;
		}
		UNCGamePlayerAnimation.instance.runLeft.weight = UNCGamePlayerStrafeManager.instance.runLeftWeight;
		UNCGamePlayerAnimation.instance.runRight.weight = UNCGamePlayerStrafeManager.instance.runRightWeight;
    }
    public bool IsDying() {
        return (dying != deaths.none);
    }
}
