/*
 * Runs a minigame in which two planes follow a spline and swipes flip gravity, moving the riders'
 * vertical offset between zero at the bottom and maxOffset.y at the top. SetupMinigame resets
 * state and lays out coin chunks by simulating the same gravity motion ahead of time. CZ1Routine
 * then plays the intro, advances along the spline at constant speed, and plays the outro, so
 * SetupMinigame has to run first to set speed and place pickups. The routine and the swipe
 * handlers write the shared fields offset, offsetSpeed, airbourne, reverseGravity, splinePos and
 * clampedParam, and TickLogic pushes them into the player and camera controls.
 */
using UnityEngine;
using System.Collections;

public class UNCCZ1LogicManager : MonoBehaviour
{
	[SerializeField]
	private float drakeIntroOffset = 0.5f;
	[SerializeField]
	private Transform gameMicSet;

	[SerializeField]
	private float fadeFastTime = 0.25f;
	/// <summary>
	/// Length of the intro camera phase; the fast fade starts once less than fadeFastTime remains.
	/// </summary>
	[SerializeField]
	private float introCameraTime;

	[SerializeField]
	private float splashDelay;
	[SerializeField]
	private float splashDuration;

	[SerializeField]
	private Animation katAnimation;
	[SerializeField]
	private string katAirIdleName;
	[SerializeField]
	private string katStandIdleName;
	[SerializeField]
	private string katLandName;
	[SerializeField]
	private string katIntroName;

	[SerializeField]
	private Animation drakeAnimation;
	[SerializeField]
	private string drakeAirIdleName;
	[SerializeField]
	private string drakeStandIdleName;
	[SerializeField]
	private string drakeLandName;
	[SerializeField]
	private string drakeOutroFromTopName;
	[SerializeField]
	private string drakeOutroFromBottomName;

	[SerializeField]
	private Animation planeDownAnimation;
	[SerializeField]
	private Animation planeUpAnimation;
	[SerializeField]
	private string planeLandDownName;
	[SerializeField]
	private string planeLandUpName;
	[SerializeField]
	private string planeIdleName;

	[SerializeField]
	private Transform drakeRoot;
	[SerializeField]
	private Transform drakeStartIntro;
	[SerializeField]
	private Transform drakeEndIntro;

	[SerializeField]
	private float introTime;
	[SerializeField]
	private float drakeIntroTime;
	[SerializeField]
	private float outroTime;
	[SerializeField]
	private float drakeOutroJumpDelay;

	[SerializeField]
	private string tutorialID;

	/// <summary>
	/// Its failed flag is set whenever the rig touches the bottom during play, and its
	/// pickupsInPart count is raised or lowered in step with each coin added to or removed from a
	/// coin's reportTo list.
	/// </summary>
	[SerializeField]
	private UNCGamePickUpTrackerPart trackerNotLow;

    [SerializeField]
    private Spline spline;
    [SerializeField]
    private float miniGameTime;
    [SerializeField]
    private Transform planeDown, planeUp;
    [SerializeField]
    private UNCCZ1PlayerControl playerControl;
	[SerializeField]
	private UNCCZ1CameraControl cameraControl;
    [SerializeField]
    private Vector3 maxOffset;
    [SerializeField]
    private float gravityStrength;
    /// <summary>
    /// Chance, per eligible layout step, that the pickup layout flips gravity once inside a
    /// section.
    /// </summary>
    [SerializeField]
    private float sectionChanceToFlipGravity;
    /// <summary>
    /// Share of a section's pickups after which that flip may happen; the random mod adds up to
    /// that much more share.
    /// </summary>
    [SerializeField]
    private float flipAfterProgressionOfSection;
    [SerializeField]
    private float randomFlipAfterProgressionOfSectionMod;
    [SerializeField]
    private int numberOfPickUpSections;
    /// <summary>
    /// Seconds at the start and end of the run that are left without pickups.
    /// </summary>
    [SerializeField]
    private float pickupsSkipTimeBeginning, pickupsSkipTimeEnd;
    [SerializeField]
    private UNCPickUpCoin[] pickUps;
    [SerializeField]
    private UNCCZ1CoinChunk[] pickupChunks;
    [SerializeField]
    private PanelTransitionContainer fadeFastPanel;

    /// <summary>
    /// airbourne means the vertical offset is still moving under gravity; reverseGravity true pulls
    /// toward the top (maxOffset.y), false toward zero; useIntroCamera keeps TickLogic from driving
    /// the game camera.
    /// </summary>
    bool mActive = false, mPaused = false, takeInput, airbourne, reverseGravity, useIntroCamera;
	float introCameraTimer;
    Vector3 splinePos;
    Quaternion splineRot;
    /// <summary>
    /// Only y is set, to maxOffset.y, so the upper plane sits that far above the lower one.
    /// </summary>
    Vector3 planeUpYOffset;
    float distanceTravelled;
    /// <summary>
    /// clampedParam is the current spline parameter, from 0 to 1; speed is in spline length units
    /// per second.
    /// </summary>
    float clampedParam, speed;

    Vector3 offset, offsetSpeed;

    private void Awake()
    {
        // Only the lifecycle events are hooked here; game, pause and swipe events are attached in
        // Initialize and removed in Deinitialize.
        UNCCZ1.onInitialize += Initialize;
        UNCCZ1.onDeinitialize += Deinitialize;
    }

    private void OnDestroy()
    {
        UNCCZ1.onInitialize -= Initialize;
        UNCCZ1.onDeinitialize -= Deinitialize;
        // Running Deinitialize here as well removes the static-event handlers when the object is
        // destroyed, even if onDeinitialize never fired; removing a handler that was never added
        // does nothing.
        Deinitialize();
    }

    private void Initialize()
    {
        UNCCZ1.onActivateGame += Activate;
        UNCCZ1.onDeactivateGame += Deactivate;
        UNCCZ1.onGameEnd += GameEnd;
        UNCGameManager.onPause += Pause;
        UNCGameManager.onUnpause += Unpause;
        TouchInputHandler.onApproxSwipe += HandleSwipeInput;
    }

    private void Deinitialize()
    {
        UNCCZ1.onActivateGame -= Activate;
        UNCCZ1.onDeactivateGame -= Deactivate;
        UNCCZ1.onGameEnd -= GameEnd;
        UNCGameManager.onPause -= Pause;
        UNCGameManager.onUnpause -= Unpause;
        TouchInputHandler.onApproxSwipe -= HandleSwipeInput;
    }

    private void OnEnable()
    {
        // The null check lets this object be enabled before the audio manager instance exists.
        if(UNCGameAudioManager.instance != null)
        {
            UNCGameAudioManager.instance.sfxCZ1Airplane.Play();
        }
    }

    private void OnDisable()
    {
        if(UNCGameAudioManager.instance != null)
        {
            UNCGameAudioManager.instance.sfxCZ1Airplane.Stop();
        }
    }

    private void Activate()
    {
        mActive = true;
    }

    private void Deactivate()
    {
        mActive = false;
    }

    private void GameEnd()
    {
        // Hides every coin in pickUps, the array filled by FindPickups.
        foreach(var p in pickUps)
        {
            p.Hide();
        }
    }

    private void Pause()
    {
        mPaused = true;
    }

    private void Unpause()
    {
        mPaused = false;
    }

    /// <summary>
    /// Resets a run: the rig starts at the top with gravity pulling up, the intro camera on, and
    /// speed set so the full spline takes miniGameTime seconds (length 600 over 60 s gives 10 units
    /// per second).
    /// </summary>
    public void SetupMinigame()
    {
        SpawnPickups();
        takeInput = false;
        airbourne = false;
        // SetGravityUp acts only when gravity was down, so airbourne may end up true here; the
        // first CalcOffset then finds the rig already at the top and lands it.
        SetGravityUp();
        distanceTravelled = 0f;
        clampedParam = 0f;
        speed = spline.Length / miniGameTime;
        offset = maxOffset;
        offsetSpeed = Vector3.zero;
        planeUpYOffset = Vector3.zero;
        planeUpYOffset.y = maxOffset.y;
        splinePos = spline.GetPositionOnSpline(0);
        splineRot = spline.GetOrientationOnSpline(0);
        drakeRoot.position = drakeStartIntro.position;

        drakeAnimation.Stop();
        drakeAnimation.Play(drakeAirIdleName);
        katAnimation.Play(katStandIdleName);
        planeDownAnimation.Play(planeIdleName);
        planeUpAnimation.Play(planeIdleName);
        cameraControl.SetupIntroCamera();

        // One tick places planes, riders and camera at the spline start before the first frame of
        // the routine.
        TickLogic();
    }

    /// <summary>
    /// Returning the Coroutine lets the caller yield on it until the whole run has finished.
    /// </summary>
    public Coroutine CZ1Logic()
    {
        return StartCoroutine(CZ1Routine());
    }

    /// <summary>
    /// Rewind restarts the intro clip; switching to the idle clip once its time reaches its length
    /// stops the intro clip and ends the loop.
    /// </summary>
    public IEnumerator KatIntroRoutine()
    {
        katAnimation.Rewind(katIntroName);
        katAnimation.Play(katIntroName);

        while(katAnimation.IsPlaying(katIntroName))
        {
            if(katAnimation[katIntroName].time >= katAnimation[katIntroName].length)
            {
                katAnimation.Play(katStandIdleName);
            }
            yield return null;
        }
    }

    /// <summary>
    /// With introCameraTime 3 and fadeFastTime 0.25, the fade-in starts about 2.75 s in; the
    /// fade-out and the switch to the game camera come together once the timer runs out, so the cut
    /// happens behind the fade.
    /// </summary>
    public IEnumerator CameraIntroRoutine()
    {
        useIntroCamera = true;
		introCameraTimer = introCameraTime;
		bool hasPlayedFade = false;
		while(introCameraTimer > 0f)
		{
			if(!hasPlayedFade && introCameraTimer < fadeFastTime)
			{
				hasPlayedFade = true;
				fadeFastPanel.TransitionIn();
			}

			introCameraTimer -= Time.deltaTime;
			yield return null;
		}
		fadeFastPanel.TransitionOut();
        useIntroCamera = false;
        cameraControl.SetupGameCamera();
    }

    /// <summary>
    /// Phases run in order: intro for introTime, GUI activation and tutorial, travel until
    /// clampedParam reaches 1, settling any remaining flight, a jump delay, then the outro for
    /// outroTime.
    /// </summary>
    public IEnumerator CZ1Routine()
    {
		bool drakeLanded = false;

        takeInput = false;
        var timer = introTime;
        splinePos = spline.GetPositionOnSpline(0);
        splineRot = spline.GetOrientationOnSpline(0);

        StartCoroutine(KatIntroRoutine());
        StartCoroutine(CameraIntroRoutine());

        drakeRoot.position = drakeStartIntro.position;
        while(timer > 0f)
        {
            timer -= Time.deltaTime;
            TickLogic();
            // With drakeIntroTime 2 and drakeIntroOffset 0.5, movement starts when the timer falls
            // below 2.5; the lerp factor goes from 1 to 0 as the timer goes from 2.5 to 0.5, and
            // Lerp's clamping then holds the drake at the end point.
            if(timer - drakeIntroOffset < drakeIntroTime)
            {
                drakeRoot.position = Vector3.Lerp(drakeEndIntro.position, drakeStartIntro.position, (timer - drakeIntroOffset) / drakeIntroTime);
            }

			if(timer < drakeIntroOffset && !drakeLanded)
			{
				drakeLanded = true;
				drakeAnimation.CrossFade(drakeLandName);
				drakeAnimation.CrossFadeQueued(drakeStandIdleName);
			}
            yield return null;
        }

        planeUpAnimation.CrossFade(planeLandUpName);
        planeUpAnimation.CrossFadeQueued(planeIdleName);
        UNCGameManager.instance.SetMic(gameMicSet);
        // Waiting one frame before placing the game camera at the high anchors matches the rig's
        // start on top, with offset maxOffset and ratio 1.
        yield return null;
		cameraControl.TickCamera(spline.GetPositionOnSpline(0), spline.GetOrientationOnSpline(0), maxOffset, 1f, 0f);
        // Input is enabled only after the GUI panel activation has finished and the tutorial has
        // been started.
        yield return PanelManager.instance.ActivatePanel("UNCCZ1GUI");
        TutorialPanelManager.instance.PlayTutorial(tutorialID);
        takeInput = true;

        while(clampedParam < 1f)
        {
            // Progress is frozen while the game is inactive or paused; the waiting frames add
            // nothing to distanceTravelled.
            while(!mActive || mPaused)
            {
                yield return null;
            }
            if(airbourne)
            {
                CalcOffset(ref offset, ref offsetSpeed, ref airbourne, ref reverseGravity, Time.deltaTime, false);
            }

            // speed / spline.Length equals 1 / miniGameTime, so each frame adds deltaTime /
            // miniGameTime; after 30 s of a 60 s run the value is 0.5.
            distanceTravelled += Time.deltaTime * (speed / spline.Length);
            clampedParam = SplineUtilities.SplineUtils.WrapValue(distanceTravelled, 0, 1, WrapMode.Once);

            splinePos = spline.GetPositionOnSpline(clampedParam);
            splineRot = spline.GetOrientationOnSpline(clampedParam);

            TickLogic();

            yield return null;
        }
        // After reaching the end, the combo is broken and swipes are ignored, but any flight in
        // progress finishes so the rig comes to rest on the top or the bottom.
        UNCScoreManager.instance.BreakCombo();
        takeInput = false;

        while(airbourne)
        {
            CalcOffset(ref offset, ref offsetSpeed, ref airbourne, ref reverseGravity, Time.deltaTime, false);
            TickLogic();
            yield return null;
        }

        timer = drakeOutroJumpDelay;
        while(timer > 0f)
        {
            timer -= Time.deltaTime;
            TickLogic();
            yield return null;
        }

        // The outro is chosen by the final gravity: reverse gravity means the rig is resting on
        // top.
        var outroName = reverseGravity ? drakeOutroFromTopName : drakeOutroFromBottomName;
        drakeAnimation.CrossFade(outroName);


        timer = outroTime;
        // The fade-out panel is started without waiting on it; the loop keeps ticking for
        // outroTime while it plays.
        PanelManager.instance.ActivatePanel("UNCFadeOut");

        while(timer > 0f)
        {
            timer -= Time.deltaTime;
            TickLogic();
            yield return null;
        }
    }

    /// <summary>
    /// The lower plane follows only the x of offset and the upper plane adds planeUpYOffset, while
    /// riders and collider get the full offset; the camera ratio offset.y / maxOffset.y is 0 at the
    /// bottom and 1 at the top.
    /// </summary>
    private void TickLogic()
    {
        Vector3 planeOffset = Vector3.zero;
        planeOffset.x = offset.x;
        planeDown.position = splinePos + planeOffset;
        planeUp.position = splinePos + planeOffset + planeUpYOffset;
        playerControl.TickPlayer(splinePos, splineRot, offset, maxOffset.y);
        if(!useIntroCamera)
		{
			cameraControl.TickCamera(splinePos, splineRot, offset, offset.y / maxOffset.y, clampedParam);
		}
    }

    /// <summary>
    /// One gravity step, used both for live play (the ref parameters shadow the fields of the same
    /// name) and for the layout simulation with local copies. Speed changes first and the new speed
    /// then moves y, clamped to [0, maxOffset.y]; for example, gravity 20 and time 0.1 from rest at
    /// the bottom with reverse gravity give speed 2 and y 0.2. Hitting a bound zeroes speed, but
    /// airbourne is cleared only at the bound gravity pulls toward. placingPickups skips animations
    /// and the tracker.
    /// </summary>
    private void CalcOffset(ref Vector3 offset, ref Vector3 offsetSpeed, ref bool airbourne, ref bool reverseGravity, float time, bool placingPickups)
    {
        var newY = offset.y;
        var newYSpeed = offsetSpeed.y;
        newYSpeed += time * gravityStrength * (reverseGravity ? 1 : -1);
        newY = Mathf.Clamp(newY + newYSpeed * time, 0f, maxOffset.y);
        if(newY >= maxOffset.y)
        {
            if(!placingPickups)
            {
                drakeAnimation.CrossFade(drakeLandName);
                drakeAnimation.CrossFadeQueued(drakeStandIdleName);
                katAnimation.CrossFade(katLandName);
                katAnimation.CrossFadeQueued(katStandIdleName);
                planeUpAnimation.CrossFade(planeLandUpName);
                planeUpAnimation.CrossFadeQueued(planeIdleName);
            }
            newY = maxOffset.y;
            newYSpeed = 0;
            if(reverseGravity)
            {
                airbourne = false;
            }
        }
        if(newY <= 0)
        {
            if(!placingPickups)
            {
				// Touching the bottom during play marks the tracker as failed.
				trackerNotLow.failed = true;

                drakeAnimation.CrossFade(drakeLandName);
                drakeAnimation.CrossFadeQueued(drakeStandIdleName);
                katAnimation.CrossFade(katLandName);
                katAnimation.CrossFadeQueued(katStandIdleName);
                planeDownAnimation.CrossFade(planeLandDownName);
                planeDownAnimation.CrossFadeQueued(planeIdleName);
            }
            newY = 0;
            newYSpeed = 0;
            if(!reverseGravity)
            {
                airbourne = false;
            }
        }
        offsetSpeed.y = newYSpeed;
        offset.y = newY;
    }

    /// <summary>
    /// Editor helper that collects every child coin into pickUps.
    /// </summary>
    [ContextMenu("Find Coins")]
    private void FindPickups()
    {
        pickUps = GetComponentsInChildren<UNCPickUpCoin>();
    }

    /// <summary>
    /// Places coin chunks along the spline by stepping a simulated flight through time.
    /// crossingTime is the time to fall from rest across the full height: height 10 with gravity 20
    /// gives 1 s.
    /// </summary>
    private void SpawnPickups()
    {
        trackerNotLow.ResetCounter();

        foreach(var p in pickUps)
        {
            p.reportTo.Clear();
        }

        var crossingTime = Mathf.Sqrt(2 * maxOffset.y / gravityStrength);
        var pickupsBeginning = pickupsSkipTimeBeginning;
        // The time left after both skips and one crossing per section is shared among the gaps
        // between sections; with a single section the gap is the whole game time.
        var sectionSkip = numberOfPickUpSections > 1 ? (miniGameTime - pickupsSkipTimeBeginning - pickupsSkipTimeEnd - numberOfPickUpSections * crossingTime) / (numberOfPickUpSections - 1) : miniGameTime;

        // Used only as a sanity check; for example, 60 s with 5 s skips at each end and 21 chunks
        // gives 50 / 10 = 5.
        var timeStep = (miniGameTime - pickupsSkipTimeBeginning - pickupsSkipTimeEnd) / ((pickupChunks.Length - 1) * 0.5f);

        if(timeStep <= 0)
        {
            Debug.LogError("TimeStep <= 0!");
            return;
        }

        var sections = new PickUpSection[numberOfPickUpSections];
        // Integer division, with the remainder given one each to the first sections: 23 chunks
        // over 5 sections gives 5, 5, 5, 4, 4.
        var pickupsPerSection = Mathf.FloorToInt(pickupChunks.Length / numberOfPickUpSections);
        if(pickupsPerSection == 0)
        {
            Debug.LogError("Less pickUps than pickUpSections");
            return;
        }

        var extraPickups = Mathf.FloorToInt(pickupChunks.Length) % numberOfPickUpSections;

        for(int i = 0; i < numberOfPickUpSections; i++)
        {
            sections[i] = new PickUpSection();
            sections[i].pickups = pickupsPerSection;
            if(i < extraPickups)
            {
                sections[i].pickups++;
            }
            // Each step places two chunks, so a section's steps together span one crossing: 4
            // chunks with a 1 s crossing gives two steps of 0.5 s.
            sections[i].timeStep = crossingTime / (sections[i].pickups * 0.5f);
        }

        var timeOnPickups = miniGameTime;
        timeOnPickups -= pickupsSkipTimeBeginning;
        foreach(var p in sections)
        {
            timeOnPickups -= p.pickups * p.timeStep;
        }
        timeOnPickups -= (numberOfPickUpSections - 1) * sectionSkip;
        timeOnPickups -= pickupsSkipTimeEnd;

        // If the tutorial has not been seen, the layout starts at the bottom with gravity pulling
        // up; otherwise it starts at the top with gravity pulling down.
        var shouldPlayTutorial = PlayerPrefs.GetInt("UNCTutorial06_Seen", 0) == 0;
        var currentOffset = shouldPlayTutorial ? Vector3.zero : maxOffset;
        currentOffset.y = shouldPlayTutorial ? 0 : maxOffset.y;
        var currentOffsetSpeed = Vector3.zero;
        var airbourne = true;
        var reverseGravity = shouldPlayTutorial;
        var currentSectionIndex = 0;
        var currentPickUp = 0;
        var pickUpsSpawnedPrevSection = 0;
        // For example, 10 pickups with a share of 0.4 and a mod of 0.2 gives a flip point between
        // 4 and 6.
        var progressToFlip = Mathf.CeilToInt(sections[currentSectionIndex].pickups * (flipAfterProgressionOfSection + UnityEngine.Random.Range(0f, randomFlipAfterProgressionOfSectionMod)));
        var flippedInSection = false;
        // Runs while the spawn time is before the end skip; the index checks stop early if float
        // drift would run past the sections or the chunks.
        while(pickupsBeginning <= (miniGameTime - pickupsSkipTimeEnd))
        {
            var doReturn = false;
            if(currentSectionIndex >= sections.Length)
            {
                Debug.Log("trying to access out of range index of pickUpSections caused by floating point errors");
                doReturn = true;
            }
            if(currentPickUp + 1 >= pickupChunks.Length)
            {
                Debug.Log("trying to access out of range index of pickUps caused by floating point errors");
                doReturn = true;
            }
            if(doReturn)
            {
                break;
            }
            airbourne = true;
            // Dividing by miniGameTime turns seconds into a spline parameter, matching the
            // constant live speed; the pair sits at the simulated height and at its mirror.
            SpawnPickUp(currentPickUp, pickupsBeginning / miniGameTime, maxOffset - currentOffset); currentPickUp++;
            SpawnPickUp(currentPickUp, pickupsBeginning / miniGameTime, currentOffset); currentPickUp++;
            // Advancing the flight by the section's timeStep keeps the simulated height in step
            // with the spline position.
            CalcOffset(ref currentOffset, ref currentOffsetSpeed, ref airbourne, ref reverseGravity, sections[currentSectionIndex].timeStep, true);
            // currentPickUp grows by 2 per step, so the window of 2 lets exactly one step test the
            // random flip chance.
            if(!flippedInSection && (currentPickUp - pickUpsSpawnedPrevSection >= progressToFlip) && (currentPickUp - pickUpsSpawnedPrevSection < progressToFlip + 2) && UnityEngine.Random.value < sectionChanceToFlipGravity)
            {
                currentOffsetSpeed = Vector3.zero;
                reverseGravity = !reverseGravity;
                flippedInSection = true;
            }
            pickupsBeginning += sections[currentSectionIndex].timeStep;
            // At a section's end, the last chunk is upgraded and removed from the tracker; the
            // layout then jumps the gap, snaps to the bound gravity was pulling toward, and flips
            // gravity so the next section crosses the other way.
            if(currentPickUp - pickUpsSpawnedPrevSection >= sections[currentSectionIndex].pickups)
            {
                pickupChunks[currentPickUp - 1].Upgrade();
		    	trackerNotLow.pickupsInPart--;
		    	pickupChunks[currentPickUp - 1].upCoin.reportTo.Remove(trackerNotLow);
		    	trackerNotLow.pickupsInPart--;
		    	pickupChunks[currentPickUp - 1].downCoin.reportTo.Remove(trackerNotLow);
                pickUpsSpawnedPrevSection += sections[currentSectionIndex].pickups;
                currentSectionIndex++;
                pickupsBeginning += sectionSkip;
                currentOffset = reverseGravity ? maxOffset : Vector3.zero;
                currentOffsetSpeed = Vector3.zero;
                reverseGravity = !reverseGravity;
                if(currentSectionIndex < sections.Length)
                {
                    // The random part is floored separately here: 10 pickups at 0.4 with a mod of
                    // 0.2 gives 4 plus 0 or 1.
                    progressToFlip = Mathf.CeilToInt(sections[currentSectionIndex].pickups * flipAfterProgressionOfSection);
                    progressToFlip += Mathf.FloorToInt(sections[currentSectionIndex].pickups * UnityEngine.Random.Range(0f, randomFlipAfterProgressionOfSectionMod));
                }
                flippedInSection = false;
            }
        }
    }

    /// <summary>
    /// Both coins are registered with the tracker. y is then mapped from [0, max] into [1.5, max -
    /// 1.5], so with max 10 a bottom coin sits at 1.5 and a top coin at 8.5.
    /// </summary>
    private void SpawnPickUp(int index, float splinePos, Vector3 offset)
    {
    	trackerNotLow.pickupsInPart++;
    	pickupChunks[index].upCoin.reportTo.Add(trackerNotLow);
    	trackerNotLow.pickupsInPart++;
    	pickupChunks[index].downCoin.reportTo.Add(trackerNotLow);

        offset.y = offset.y / maxOffset.y * (maxOffset.y - 3f) + 1.5f;

        pickupChunks[index].transform.position = spline.GetPositionOnSpline(splinePos) + offset;
        pickupChunks[index].Show();
    }

    /// <summary>
    /// Returns false while input is off and true otherwise, including for swipes that are neither
    /// up nor down.
    /// </summary>
    private bool HandleSwipeInput(SwipeDirection swipeDirection)
    {
        if(!takeInput)
        {
            return false;
        }
       	switch(swipeDirection)
        {
            case SwipeDirection.Up:
            {
                SetGravityUp();
                break;
            }
            case SwipeDirection.Down:
            {
                SetGravityDown();
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// The guard stops a repeated swipe in the same direction from resetting speed mid-flight; a
    /// real flip starts from rest.
    /// </summary>
    private void SetGravityUp()
    {
        if(!reverseGravity)
        {
            drakeAnimation.CrossFade(drakeAirIdleName);
            katAnimation.CrossFade(katAirIdleName);
            offsetSpeed.y = 0f;
            airbourne = true;
            reverseGravity = true;
            playerControl.SetGravityUp();
        }
    }

    private void SetGravityDown()
    {
        if(reverseGravity)
        {
            drakeAnimation.CrossFade(drakeAirIdleName);
            katAnimation.CrossFade(katAirIdleName);
            offsetSpeed.y = 0f;
            airbourne = true;
            reverseGravity = false;
            playerControl.SetGravityDown();
        }
    }

    /// <summary>
    /// Chunk count and step time for one section, used only during the layout.
    /// </summary>
    private class PickUpSection
    {
        public float timeStep;
        public int pickups;
    }
}
