/*
 * Plays the temple runner's sounds by overriding the run base's sound hooks, picking the jungle or
 * temple version of each effect from inJungle. Footsteps are checked the same way on the enter,
 * run and exit pieces by asking the step manager whether the run animation is at a step point.
 * Jumps and rolls play a voice line shared by both grounds and then, on landing, an effect that
 * depends on the ground.
 */
using UnityEngine;

/// <summary>
/// The runner inside the temple. Between the jungle and the temple splines of the enter and exit
/// pieces, inJungle gives the jungle sounds.
/// </summary>
public class UNCGamePlayerTemple : UNCGamePlayerRunBase {

    /// <summary>
    /// Read again at every sound, so flipping it changes the very next step, landing or hit.
    /// </summary>
    [HideInInspector]
    public bool inJungle;

    /// <summary>
    /// World x of the runner, which the piston traps compare with their slots.
    /// </summary>
    public float GetPositionX() {
        return drakeRoot.position.x;
    }

    /// <summary>
    /// Enter and exit pieces share the straight run's step check, so their footsteps follow the
    /// same animation timing.
    /// </summary>
    protected override void CheckStepsEnter() {
        CheckSteps();
    }

    protected override void CheckSteps() {
        // The modulo wraps the run clip's time into one loop: time 2.5 with length 1.0 gives 0.5,
        // so the step check sees the point within the current cycle.
        if (UNCGamePlayerStepManager.instance.CheckStep(UNCGamePlayerStepManager.movements.run, UNCGamePlayerAnimation.instance.run.time % UNCGamePlayerAnimation.instance.run.length)) {
            if (inJungle) {
                UNCGameAudioManager.instance.sfxJungleStep.Play();
            } else {
                UNCGameAudioManager.instance.sfxTempleStep.Play();
            }
        }
    }

    protected override void CheckStepsExit() {
        CheckSteps();
    }

    protected override void PlayJumpIn() {
        UNCGameAudioManager.instance.voJungleTempleJumpIn.Play();
    }

    /// <summary>
    /// The voice plays on either ground; only the landing effect follows inJungle.
    /// </summary>
    protected override void PlayJumpOut() {
        UNCGameAudioManager.instance.voJungleTempleJumpOut.Play();
        if (inJungle) {
            UNCGameAudioManager.instance.sfxJungleJumpOut.Play();
        } else {
            UNCGameAudioManager.instance.sfxTempleJumpOut.Play();
        }
    }

    protected override void PlayRollIn() {
        UNCGameAudioManager.instance.voJungleTempleRollIn.Play();
    }

    protected override void PlayRollOut() {
        UNCGameAudioManager.instance.voJungleTempleRollOut.Play();
        if (inJungle) {
            UNCGameAudioManager.instance.sfxJungleRollOut.Play();
        } else {
            UNCGameAudioManager.instance.sfxTempleRollOut.Play();
        }
    }

    /// <summary>
    /// Hits have no voice line here, only the ground's effect.
    /// </summary>
    protected override void PlayHit() {
        if (inJungle) {
            UNCGameAudioManager.instance.sfxJungleHit.Play();
        } else {
            UNCGameAudioManager.instance.sfxTempleHit.Play();
        }
    }

    protected override void PlayHitHighFall() {
        if (inJungle) {
            UNCGameAudioManager.instance.sfxJungleHitHighFall.Play();
        } else {
            UNCGameAudioManager.instance.sfxTempleHitHighFall.Play();
        }
    }

    protected override void PlayHitLowFall() {
        if (inJungle) {
            UNCGameAudioManager.instance.sfxJungleHitLowFall.Play();
        } else {
            UNCGameAudioManager.instance.sfxTempleHitLowFall.Play();
        }
    }
}
