/*
 * Keeps player health as a 0–1 fraction on three sliders (main, CZ1 and CZ2), changed together,
 * with the main slider deciding the full, empty and death checks. While active, health drains at a
 * speed that rises over time up to drainSpeedMax, but drain never takes it below
 * lowestHealthFromDrain. AddHealth and RemoveHealth take health units and divide them by
 * healthLimit. Reaching zero on the main slider makes the player die. The manager subscribes to
 * all three game controllers, and the main game's start calls ResetHealth.
 */
using UnityEngine;

public class INFHealthManager : MonoBehaviour {
	/// <summary>
	/// Overwritten by each Awake, so the last one wins.
	/// </summary>
	public static INFHealthManager instance;
	
	[SerializeField] private UISlider sliderMain;
	[SerializeField] private UISlider sliderCZ1;
	[SerializeField] private UISlider sliderCZ2;
    [SerializeField] private INFPlayer player;

	[SerializeField] private float drainSpeedStart = 1f;
	[SerializeField] private float drainSpeedIncrease = 0.1f;
	[SerializeField] private float drainSpeedMax = 10f;
	[SerializeField] private float lowestHealthFromDrain = 5f;
	[SerializeField] private float lifePerScoreRatio = 1f;
	[SerializeField] private float healthLimit = 100f;
    float drainSpeed;
	
	public bool healthFull {
		get {
			// Only the main slider is read; the other two only mirror it.
			return sliderMain.sliderValue >= 1f;
		}
	}
	
	public bool healthEmpty {
		get {
			return sliderMain.sliderValue <= 0f;
		}
	}
	
	void Awake() {
		instance = this;
		
		INFGame.onInitialize += InitializeMain;
		INFGame.onDeinitialize += DeinitializeMain;
		
		INFCZ1Game.onInitialize += InitializeCZ1;
		INFCZ1Game.onDeinitialize += DeinitializeCZ1;
		
		INFCZ2Game.onInitialize += InitializeCZ2;
		INFCZ2Game.onDeinitialize += DeinitializeCZ2;
	}
	
	void OnDestroy() {
		INFGame.onInitialize -= InitializeMain;
		INFGame.onDeinitialize -= DeinitializeMain;
		
		INFCZ1Game.onInitialize -= InitializeCZ1;
		INFCZ1Game.onDeinitialize -= DeinitializeCZ1;
		
		INFCZ2Game.onInitialize -= InitializeCZ2;
		INFCZ2Game.onDeinitialize -= DeinitializeCZ2;
		
		// All three sets of handlers are removed, whichever games were initialized.
		DeinitializeMain();
		DeinitializeCZ1();
		DeinitializeCZ2();
	}
	
	private void InitializeMain () {
		INFGame.onGameStart += ResetHealth;
		INFGame.onActivateGame += Activate;
		INFGame.onDeactivateGame += Deactivate;
	}
	
	private void DeinitializeMain () {
		INFGame.onGameStart -= ResetHealth;
		INFGame.onActivateGame -= Activate;
		INFGame.onDeactivateGame -= Deactivate;
	}
	
	private void InitializeCZ1 () {
		INFCZ1Game.onActivateGame += Activate;
		INFCZ1Game.onDeactivateGame += Deactivate;
	}
	
	private void DeinitializeCZ1 () {
		INFCZ1Game.onActivateGame -= Activate;
		INFCZ1Game.onDeactivateGame -= Deactivate;
	}
	
	private void InitializeCZ2 () {
		INFCZ2Game.onActivateGame += Activate;
		INFCZ2Game.onDeactivateGame += Activate;
	}
	
	private void DeinitializeCZ2 () {
		INFCZ2Game.onActivateGame -= Activate;
		INFCZ2Game.onDeactivateGame -= Activate;
	}

    bool mActive = false;

    private void Activate() {
        mActive = true;
    }

    private void Deactivate() {
        mActive = false;
    }

	void Update () {
        if (!mActive) {
            return;
        }
		// The drain speed grows linearly by drainSpeedIncrease per second and is capped. With a
		// start of 1 and an increase of 0.1, it reaches 2 health per second after 10 s.
		if(drainSpeed < drainSpeedMax) {
			drainSpeed += drainSpeedIncrease * Time.deltaTime;
			if(drainSpeed > drainSpeedMax) {
				drainSpeed = drainSpeedMax;
			}
		}
		
		// The floor as a fraction is lowestHealthFromDrain/healthLimit, which is 5/100 = 0.05 with
		// the defaults. Drain stops there, and any overshoot is clamped back on all three sliders,
		// so drain alone cannot kill.
		if(sliderMain.sliderValue > lowestHealthFromDrain/healthLimit) {
			RemoveHealth(drainSpeed * Time.deltaTime);
			if(sliderMain.sliderValue < lowestHealthFromDrain/healthLimit) {
				sliderMain.sliderValue = lowestHealthFromDrain/healthLimit;
				sliderCZ1.sliderValue = lowestHealthFromDrain/healthLimit;
				sliderCZ2.sliderValue = lowestHealthFromDrain/healthLimit;
			}
		}
	}
	
	public void AddHealthFromScore(float score) {
		AddHealth(score * lifePerScoreRatio);
	}
	
	public void AddHealth(float healthToAdd) {
		// Ignored once the main slider is full.
		if(sliderMain.sliderValue >= 1f) {
			return;
		}
		
		// Health units become slider units: adding 10 with a healthLimit of 100 raises each slider
		// by 0.1.
		sliderMain.sliderValue += healthToAdd/healthLimit;
		sliderCZ1.sliderValue += healthToAdd/healthLimit;
		sliderCZ2.sliderValue += healthToAdd/healthLimit;
	}
	
	public void RemoveHealth(float healthToRemove) {
		if(sliderMain.sliderValue <= 0f) {
			return;
		}
		
		sliderMain.sliderValue -= healthToRemove/healthLimit;
		sliderCZ1.sliderValue -= healthToRemove/healthLimit;
		sliderCZ2.sliderValue -= healthToRemove/healthLimit;
		
		// Die is called once the main slider hits zero; later calls return early at the top, so
		// this path does not call Die again.
		if(sliderMain.sliderValue <= 0f) {
            INFGameVariables.instance.player.Die();
		}
	}
	
	public void ResetHealth() {
		// The drain speed also starts over, so difficulty ramps up again from drainSpeedStart.
		drainSpeed = drainSpeedStart;
		sliderMain.sliderValue = 1f;
		sliderCZ1.sliderValue = 1f;
		sliderCZ2.sliderValue = 1f;
	}
}
