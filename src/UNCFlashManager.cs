/*
 * Pulses a UI widget's alpha between 0 and 1 as an on-screen hint, but only while the tutorial
 * preference does not read 1. Flash starts the pulsing coroutine or, if it is already running,
 * resets its timer. StopFlash ends it only when useInput is set. The object hooks UNCGame's
 * initialize and deinitialize events so that each game start re-reads the preference.
 */
using System.Collections;
using UnityEngine;

public class UNCFlashManager : MonoBehaviour
{
  [SerializeField]
  private UIWidget flashUI;
  [SerializeField]
  private float flashSpeed;
  [SerializeField]
  private bool useTime;
  [SerializeField]
  private bool useInput;
  [SerializeField]
  private float flashTime;
  private float flashTimer;
  private bool decreaseAlpha;
  private bool flashing;
  public static UNCFlashManager instance;
  private bool useFlash;

  private void Awake()
  {
    // Duplicates subscribe as well, but Destroy then triggers OnDestroy, which removes their
    // handlers again.
    UNCGame.onInitialize += new UNCGame.GameStateHandler(this.Initialize);
    UNCGame.onDeinitialize += new UNCGame.GameStateHandler(this.Deinitialize);
    if (UNCFlashManager.instance != null)
    {
      Object.Destroy(this);
    }
    else
    {
      UNCFlashManager.instance = this;
      this.SetUseFlash();
    }
  }

  private void OnDestroy()
  {
    UNCGame.onInitialize -= new UNCGame.GameStateHandler(this.Initialize);
    UNCGame.onDeinitialize -= new UNCGame.GameStateHandler(this.Deinitialize);
    // Also drops the onGameStart handler in case onDeinitialize never fired.
    this.Deinitialize();
  }

  private void Initialize() => UNCGame.onGameStart += new UNCGame.GameStateHandler(this.SetUseFlash);

  private void Deinitialize() => UNCGame.onGameStart -= new UNCGame.GameStateHandler(this.SetUseFlash);

  /// <summary>
  /// With the default of 0 the flash is enabled; once the key is stored as 1, it is off.
  /// </summary>
  private void SetUseFlash() => this.useFlash = PlayerPrefs.GetInt("UNCTutorial04_Seen", 0) != 1;

  private void OnDisable()
  {
    this.flashing = false;
    // Disabling the component stops its coroutines, so the state and alpha are reset here.
    this.flashUI.alpha = 0.0f;
  }

  public void Flash()
  {
    // Re-reads the preference only while flashing is enabled; once off, it stays off until the
    // next game start calls SetUseFlash.
    if (this.useFlash)
      this.SetUseFlash();
    if (!this.useFlash)
      return;
    if (this.flashing)
      this.flashTimer = this.flashTime;
    else
      this.StartCoroutine(this.FlashRoutine());
  }

  public void StopFlash()
  {
    if (!this.useInput)
      return;
    this.flashing = false;
  }

  private IEnumerator FlashRoutine()
  {
    this.flashing = true;
    this.flashTimer = this.flashTime;
    this.decreaseAlpha = false;
    this.flashUI.alpha = 0.0f;
    while (this.flashing)
    {
      if (this.useTime)
      {
        // Counts down only when useTime is set; otherwise the pulsing lasts until StopFlash or
        // OnDisable.
        this.flashTimer -= Time.deltaTime;
        if (this.flashTimer <= 0.0f)
          this.flashing = false;
      }
      if (this.decreaseAlpha)
      {
        // The alpha step is per frame, not per second; e.g. flashSpeed 0.1 takes about 10 frames
        // up and 10 down.
        this.flashUI.alpha -= this.flashSpeed;
        if (this.flashUI.alpha <= 0.0f)
        {
          this.flashUI.alpha = 0.0f;
          this.decreaseAlpha = false;
        }
      }
      else
      {
        this.flashUI.alpha += this.flashSpeed;
        if (this.flashUI.alpha >= 1f)
        {
          this.flashUI.alpha = 1f;
          this.decreaseAlpha = true;
        }
      }
      yield return null;
    }
    this.flashUI.alpha = 0.0f;
  }
}
