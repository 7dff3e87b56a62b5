/*
 * Runs one pooled explosion: StartPlaying arms a countdown and plays its particles, Update spends
 * the countdown and then hands the object back to its pool as a non-kill, and myReset stops it.
 */
using UnityEngine;

/// <summary>
/// Pooled effect. StartPlaying plays its particles for duration seconds, then it returns itself to
/// its pool.
/// </summary>
public class INFExplosion : MonoBehaviour {

    [SerializeField]
    private float duration = 1f;

    private bool mPlaying;
    private float mTimer;

    public void StartPlaying() {
        mPlaying = true;
        mTimer = duration;
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>()) {
            particles.Play();
        }
    }

    void Update() {
        if (!mPlaying) {
            return;
        }
        // Scaled time, so the countdown halts while Time.timeScale is 0.
        mTimer -= Time.deltaTime;
        if (mTimer <= 0f) {
            mPlaying = false;
            INFPoolObject pObject = GetComponent<INFPoolObject>();
            if (pObject && pObject.inUse) {
                pObject.Deposit(false);
            }
        }
    }

    public void myReset() {
        mPlaying = false;
        // Includes inactive children, which StartPlaying skips.
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>(true)) {
            particles.Stop();
        }
    }
}
