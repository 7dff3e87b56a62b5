/*
 * Runs a falling-rock hazard. Once activated, a countdown shows warning particles and plays a
 * warning sound once. The rock then drops from its anchor with growing speed and kills the player
 * while it is within hitDistance of the player's root. An owner must call UpdateDanger every
 * frame. SetupDanger resets the hazard, and ActivateDanger starts it only when it is enabled for
 * the tier and not already running.
 */
using UnityEngine;

public class UNCClimbDangerFalling : MonoBehaviour
{
    public UNCClimbNode[] activatedByNodes;
    public bool activeInTier;

    public UNCDangerName gizmoManager;
    public UNCGamePlayerClimb player;

    [SerializeField] bool boolToSaveEditorChanges;
    [SerializeField] Transform rock;
    [SerializeField] bool repeat = true;
    [SerializeField] ParticleSystem[] warningSystems;
    [SerializeField] float warningTime = 1f;
    [SerializeField] float fallInterval = 3f;
    [SerializeField] float initialFallSpeed = 10f;
    [SerializeField] float fallSpeedAcceleration = 10f;
    [SerializeField] float hitDistance = 0.5f;

    [HideInInspector] public bool dangerActive;
    bool playedHitSound;
    bool playedWarning;
    float currentSpeed;
    float timer;
    bool warningActive;
    bool rockMoving;
    Vector3 moveVector;

    public void SetupDanger()
    {
        playedHitSound = false;
        playedWarning = false;
        SetRockVisible(false);
        dangerActive = false;
        rock.transform.localPosition = Vector3.zero;
        rockMoving = false;
        SetWarningActive(false);
        timer = fallInterval;
    }

    public void ActivateDanger()
    {
        if (!activeInTier || dangerActive)
            return;

        dangerActive = true;

        // The first fall comes warningTime seconds after activation, and the warning shows from
        // the first update because the timer is already below warningTime.
        timer = warningTime;
    }

    public void UpdateDanger()
    {
        if (!dangerActive)
            return;

        timer -= Time.deltaTime;

        // With warningTime 1 and fallInterval 3, the first fall comes 1 s after activation. After
        // that the warning stays off for 2 s, plays for 1 s, and the next fall follows.
        if (!warningActive && timer < warningTime)
        {
            StartWarning();
        }

        if (timer <= 0)
        {
            StartFall();
        }


        if (rockMoving)
        {
            MoveRock();
        }
    }

    void StartWarning()
    {
        SetWarningActive(true);
        if (!playedWarning)
        {
            playedWarning = true;
            // The sound plays once per SetupDanger, while the particles replay on every cycle.
            UNCGameAudioManager.instance.sfxClimbRockWarning.Play();
        }
    }

    void StartFall()
    {
        SetRockVisible(true);

        currentSpeed = initialFallSpeed;
        // Each fall restarts the rock at its anchor, even if the previous rock is still falling.
        rock.transform.localPosition = Vector3.zero;
        rockMoving = true;
        SetWarningActive(false);
        if (repeat)
        {
            timer = fallInterval;
        }
        else
        {
            // The timer can no longer reach zero, so no further warning or fall occurs, though the
            // current rock keeps dropping.
            timer = float.MaxValue;
        }
    }

    void MoveRock()
    {
        Vector3 pos = rock.position;
        // The drop is along world y, whatever the anchor's rotation.
        pos.y -= currentSpeed * Time.deltaTime;
        rock.position = pos;

        // This check runs on every moving frame, so Die is called on each frame the rock stays
        // within range.
        if (Vector3.Distance(player.drakeRoot.position, rock.transform.position) < hitDistance)
        {
            HitDanger();
        }

        // Speed rises after the move, so the first frame uses initialFallSpeed. With 10 and 10,
        // speed is about 20 after one second.
        currentSpeed += fallSpeedAcceleration * Time.deltaTime;
    }

    void HitDanger()
    {
        if (!playedHitSound)
        {
            playedHitSound = true;
            UNCGameAudioManager.instance.sfxClimbHit.Play();
            UNCGameAudioManager.instance.voClimbRockHit.Play();
        }

        player.Die("FallingStone");

    }

    void SetWarningActive(bool activeState)
    {
        warningActive = activeState;

        if (activeState)
        {
            for (int i = 0; i < warningSystems.Length; i++)
            {
                warningSystems[i].Play();
            }
        }
        else
        {
            for (int i = 0; i < warningSystems.Length; i++)
            {
                warningSystems[i].Stop();
            }
        }
    }

    void SetRockVisible(bool visible)
    {
        rock.gameObject.SetActive(visible);
    }
}
