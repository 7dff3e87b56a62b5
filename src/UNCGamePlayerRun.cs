/*
 * Supplies the jungle footstep, jump, roll and hit sounds for a run module whose movement lives in
 * UNCGamePlayerRunBase; the entry and exit step checks reuse the main one.
 */
using UnityEngine;

public class UNCGamePlayerRun : UNCGamePlayerRunBase {
    
    protected override void CheckStepsEnter() {
        CheckSteps();
    }

    protected override void CheckSteps() {
        // The modulo turns total clip time into the position within the current loop. For example,
        // 2.3 s on a 1.0 s clip gives 0.3 s, which goes to the step manager with the run movement.
        if (UNCGamePlayerStepManager.instance.CheckStep(UNCGamePlayerStepManager.movements.run, UNCGamePlayerAnimation.instance.run.time % UNCGamePlayerAnimation.instance.run.length)) {
            UNCGameAudioManager.instance.sfxJungleStep.Play();
        }
    }

    protected override void CheckStepsExit() {
        CheckSteps();
    }

    protected override void PlayJumpIn() {
		UNCGameAudioManager.instance.voJungleTempleJumpIn.Play();
	}

	protected override void PlayJumpOut() {
		UNCGameAudioManager.instance.voJungleTempleJumpOut.Play();
        UNCGameAudioManager.instance.sfxJungleJumpOut.Play();
    }

	protected override void PlayRollIn() {
		UNCGameAudioManager.instance.voJungleTempleRollIn.Play();
    }

	protected override void PlayRollOut() {
        UNCGameAudioManager.instance.voJungleTempleRollOut.Play();
        UNCGameAudioManager.instance.sfxJungleRollOut.Play();
    }

	protected override void PlayHit() {
		UNCGameAudioManager.instance.sfxJungleHit.Play();
	}

	protected override void PlayHitHighFall() {
		UNCGameAudioManager.instance.sfxJungleHitHighFall.Play();
	}

	protected override void PlayHitLowFall() {
		UNCGameAudioManager.instance.sfxJungleHitLowFall.Play();
	}
}
