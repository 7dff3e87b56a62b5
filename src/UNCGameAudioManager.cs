/*
 * Exposes one flat set of BaseSFX references through a static instance that other scripts play
 * directly. The climb node, for example, plays the jump and toggle sounds on this object when a
 * hold is grabbed, released or switched. Awake keeps the first copy that registers.
 */
using UnityEngine;

/// <summary>
/// Holds the shared sound references. Callers read them through instance without checks, so one
/// must exist before play starts.
/// </summary>
public class UNCGameAudioManager : MonoBehaviour
{
  /// <summary>
  /// Set only in Awake, so a script that reads it before this object's Awake has run gets null,
  /// since Unity does not order Awake calls across objects by default.
  /// </summary>
  public static UNCGameAudioManager instance;
  public BaseSFX ambClimb;
  public BaseSFX ambJungle;
  public BaseSFX ambRiver;
  public BaseSFX ambTemple;
  public BaseSFX ambWaterfall;
  public BaseSFX mercCatch;
  public BaseSFX mercSighting;
  public BaseSFX sfxCokeStart;
  public BaseSFX sfxBalanceSplash;
  public BaseSFX sfxBalanceStep;
  public BaseSFX sfxClimbHit;
  /// <summary>
  /// The climb node plays the JumpOut pair when a hold is grabbed and the JumpIn pair when it is
  /// released.
  /// </summary>
  public BaseSFX sfxClimbJumpIn;
  public BaseSFX sfxClimbJumpOut;
  public BaseSFX sfxClimbNodeFall;
  public BaseSFX sfxClimbNodeLoop;
  /// <summary>
  /// Played at the node's position: ToggleIn when a hold turns ungrabbable and ToggleOut when it
  /// turns grabbable again.
  /// </summary>
  public BaseSFX sfxClimbNodeToggleIn;
  public BaseSFX sfxClimbNodeToggleOut;
  public BaseSFX sfxClimbRockWarning;
  public BaseSFX sfxComboBreak;
  public BaseSFX sfxCZ1Airplane;
  public BaseSFX sfxCZ2ClankHelicopter;
  public BaseSFX sfxCZ2Bounce;
  public BaseSFX sfxJungleHit;
  public BaseSFX sfxJungleHitHighFall;
  public BaseSFX sfxJungleHitLowFall;
  public BaseSFX sfxJungleJumpOut;
  public BaseSFX sfxJungleRollOut;
  public BaseSFX sfxJungleStep;
  public BaseSFX sfxPickUpCoin;
  public BaseSFX sfxPickUpCoinMinigame;
  public BaseSFX sfxPickUpCZOrb;
  public BaseSFX sfxPickUpGiantCZOrb;
  public BaseSFX sfxPickUpStatue;
  public BaseSFX sfxPickUpUpgrade;
  public BaseSFX sfxTempleHit;
  public BaseSFX sfxTempleHitHighFall;
  public BaseSFX sfxTempleHitLowFall;
  public BaseSFX sfxTempleJumpOut;
  public BaseSFX sfxTempleRollOut;
  public BaseSFX sfxTempleStep;
  public BaseSFX sfxTempleTrapToggle;
  public BaseSFX voBalanceFall;
  public BaseSFX voBalanceLoop;
  public BaseSFX voBalancePanic;
  public BaseSFX voBalanceRegainedBalance;
  public BaseSFX voClimbFall;
  public BaseSFX voClimbIntro;
  public BaseSFX voClimbIntroJump;
  public BaseSFX voClimbJumpIn;
  public BaseSFX voClimbJumpOut;
  public BaseSFX voClimbOutro;
  public BaseSFX voClimbPanic;
  public BaseSFX voClimbRockHit;
  public BaseSFX voClimbRockWarning;
  public BaseSFX voGameOver;
  public BaseSFX voIntro;
  public BaseSFX voJungleTempleHitHigh;
  public BaseSFX voJungleTempleHitLow;
  public BaseSFX voJungleTempleJumpIn;
  public BaseSFX voJungleTempleJumpOut;
  public BaseSFX voJungleTempleRollIn;
  public BaseSFX voJungleTempleRollOut;
  public BaseSFX voJungleTempleRunLoop;

  /// <summary>
  /// The first instance wins. A duplicate destroys only its component, and instance is never
  /// cleared.
  /// </summary>
  private void Awake()
  {
    // Unity's overloaded null comparison treats a destroyed former instance as null, so a new copy
    // replaces it here instead of destroying itself.
    if (UNCGameAudioManager.instance != null)
      Object.Destroy(this);
    else
      UNCGameAudioManager.instance = this;
  }
}
