/*
 * Moves the character between climb nodes in response to swipes. HandleSwipeInput, subscribed
 * through SetRunning, picks the neighbour node best lined up with the swipe and either jumps at
 * once or buffers it while a jump is still running. ActOnInput then steps each jump through enter,
 * hang and exit phases, carrying drakeRoot from the old node to the new anchor. Every frame it
 * also checks the held node, and Die starts a fall that ends in base.Die once the clip is over.
 * Swipes count only between the game's activate and deactivate events.
 */
using UnityEngine;

public class UNCGamePlayerClimb : UNCGamePlayer {
    [SerializeField]
	private UnityEngine.Transform cameraTargets;
	public Transform drakeRoot;
    public Transform playerAnchor;
    [SerializeField]
    private float successDotProduct = 0.5f;
	public UNCClimbNode holdingNode;
    public float outSpeed = 15f;
	[SerializeField]
	private int fps = 30;
	[SerializeField]
	private int enterFrames = 14;
	[SerializeField]
	private int hangFrames = 11;
	[SerializeField]
	private int exitFrames = 14;
	private float enterTime;
	private float hangTime;
    [SerializeField]
    private float deathWindowBeforeGrab;
    [SerializeField]
    private float deathFadeTime;
	private float exitTime;
	private float enterTimer;
	private float hangTimer;
	private float exitTimer;
	private Vector3 startJumpPos;
	private string killedBy;
	/// <summary>
	/// bufferNode holds a swipe made too early in a jump. It is used at rest or when the exit input
	/// window opens, and is dropped after bufferTime seconds.
	/// </summary>
	private UNCClimbNode bufferNode;
	private float bufferTimer;
	[SerializeField]
	private float bufferTime = 0.15f;
	[HideInInspector]
	public bool dying = false;
	private JumpStates jumpState = JumpStates.none;
	private bool mActive = false;
	/// <summary>
	/// inputOkInExit turns true once the exit phase is within inputOkTimeBeforeLanding of its end.
	/// From then on, swipes jump at once instead of buffering.
	/// </summary>
	private bool inputOkInExit = false;
	[SerializeField]
	private float inputOkTimeBeforeLanding;
    [SerializeField]
    private float runInputFilterStrength;
    [SerializeField]
    private float tiltBlendMaxTreshold = 10f;
    [SerializeField]
    private float horizontalInputFactor = 1f;

    public UNCClimbNode currentNode {
        get; private set;
    }
    public Transform targetTransform {
        get; private set;
    }

    protected override void MyAwake() {
        base.MyAwake();
        // Converts clip frames to seconds at the clip's play speed. 14 frames at 30 fps and speed
        // 1 take about 0.467 s, and at speed 2 about 0.233 s.
        enterTime = enterFrames / (UNCGamePlayerAnimation.instance.climbJump.speed * fps);
		hangTime = hangFrames / (UNCGamePlayerAnimation.instance.climbJump.speed * fps);
		exitTime = exitFrames / (UNCGamePlayerAnimation.instance.climbJump.speed * fps);
        // Initialize and Deinitialize add and remove the Activate and Deactivate handlers, so
        // mActive follows the game's active state only between those events.
        UNCGame.onInitialize += Initialize;
        UNCGame.onDeinitialize += Deinitialize;
    }
    protected override void MyOnDestroy() {
        base.MyOnDestroy();
        UNCGame.onInitialize -= Initialize;
        UNCGame.onDeinitialize -= Deinitialize;
        Deinitialize();
    }

    private void Initialize() {
        UNCGame.onActivateGame += Activate;
        UNCGame.onDeactivateGame += Deactivate;
    }
    private void Deinitialize() {
        UNCGame.onActivateGame -= Activate;
        UNCGame.onDeactivateGame -= Deactivate;
    }
    private void Activate() {
        mActive = true;
    }
    private void Deactivate() {
        mActive = false;
    }

    public override float EnterControl(float moduleProgression) {
        Vector3 anchorOffset = Vector3.zero;
        Strafe(ref anchorOffset, 1 - moduleProgression);

        drakeRoot.LookAt(playerAnchor.position + anchorOffset);
        Vector3 eulers = drakeRoot.localEulerAngles;
        eulers.x = 0;
        drakeRoot.localEulerAngles = eulers;

        drakeRoot.position = playerAnchor.position + anchorOffset;
        return 0;
    }

    /// <summary>
    /// Returns 1 while falling. Otherwise it returns the distance from drakeRoot to the anchor,
    /// which is 0 at rest and larger during a jump.
    /// </summary>
    public override float ActOnInput(float moduleProgression) {
        if (dying) {
			if (UNCGamePlayerAnimation.instance.climbFall.time >= UNCGamePlayerAnimation.instance.climbFall.length) {
                base.Die(killedBy);
                // base.Die resets control, which clears dying; the climber stays fallen, or the
                // node would kill him again and block the special after a respawn.
                dying = true;
            }
            return 1;
        }

        //kill if not grabbable node:
        if (currentNode.IsFalling()) {
            Die("Falling Node");
        }
        else if (!currentNode.grabbable && currentNode.touching) {
			Die("Toggling Node");
		}

		// With the default bufferTime of 0.15 s, a buffered swipe expires that long after it was
		// made.
		if (bufferNode) {
			bufferTimer -= Time.deltaTime;
			if (bufferTimer <= 0f) {
				bufferNode = null;
			}
		}

		switch (jumpState) {
			case JumpStates.none:
				playerAnchor.position = currentNode.playerAnchorPoint.position;
				if (bufferNode) {
					JumpToNode(bufferNode);
					bufferNode = null;
				}
                drakeRoot.position = currentNode.playerAnchorPoint.position;
				break;
			// During enter, drakeRoot stays at the old node while JumpToNode has already moved
			// playerAnchor to the new one. With enterTime 0.467 and 0.2 s left, the jump weight is
			// about 0.57.
			case JumpStates.enter:
				playerAnchor.position = currentNode.playerAnchorPoint.position;
				enterTimer -= Time.deltaTime;
				if (enterTimer <= 0f) {
					jumpState = JumpStates.hang;
					startJumpPos = drakeRoot.position;
					UNCGamePlayerAnimation.instance.climbJump.weight = 1f;
				} else {
					UNCGamePlayerAnimation.instance.climbJump.weight = 1f - enterTimer / enterTime;
				}
				break;
			case JumpStates.hang:
				hangTimer -= Time.deltaTime;
				playerAnchor.position = currentNode.playerAnchorPoint.position;
				// On landing, drakeRoot snaps onto the anchor and TouchNode is called on the new
				// node.
				if (hangTimer <= 0f) {
                    drakeRoot.position = playerAnchor.position;
					jumpState = JumpStates.exit;
					currentNode.TouchNode();
				} else {
                    // drakeRoot flies in a straight line from startJumpPos to the new anchor. With
                    // hangTime 0.367 and 0.1 s left, it is about 73% of the way there.
                    drakeRoot.position = startJumpPos + (playerAnchor.position - startJumpPos) * (1f - hangTimer / hangTime);
                }
				break;
			case JumpStates.exit:
				exitTimer -= Time.deltaTime;
				playerAnchor.position = currentNode.playerAnchorPoint.position;
				drakeRoot.position = playerAnchor.position;
				// The input window opens once per jump. A swipe buffered before it starts the next
				// jump here, and the break skips the weight update because JumpToNode has already
				// reset it.
				if (!inputOkInExit && exitTimer <= inputOkTimeBeforeLanding) {
					inputOkInExit = true;
					if (bufferNode) {
						JumpToNode(bufferNode);
						bufferNode = null;
						break;
					}
				}
				if (exitTimer <= 0f) {
					UNCGamePlayerAnimation.instance.climbJump.weight = 0f;
					jumpState = JumpStates.none;
				} else {
					UNCGamePlayerAnimation.instance.climbJump.weight = exitTimer / exitTime;
				}
				break;
		}

        float distanceFromAnchor = Vector3.Distance(drakeRoot.position, playerAnchor.position);
        return distanceFromAnchor;
    }

    /// <summary>
    /// The returned distance equals |currentPosition|, because playerAnchor.right has unit length.
    /// </summary>
    public override float ExitControl(float moduleProgression) {
        Vector3 anchorOffset = Vector3.zero;
        Strafe(ref anchorOffset, moduleProgression);

        drakeRoot.LookAt(playerAnchor.position + anchorOffset);
        Vector3 eulers = drakeRoot.localEulerAngles;
        eulers.x = 0;
        drakeRoot.localEulerAngles = eulers;

        drakeRoot.position = playerAnchor.position + anchorOffset;
        return Vector3.Distance(drakeRoot.position, playerAnchor.position);
    }

    /// <summary>
    /// dying makes the kill count, special block, voice and fall clip happen once per fall.
    /// killedBy is kept so ActOnInput can pass it to base.Die.
    /// </summary>
    public override void Die(string killedBy) {
        if (!dying) {
            UNCScoreManager.instance.HandleKill();
            dying = true;
            this.killedBy = killedBy;
			SpecialPowerManager.instance.BlockSpecialPower();
			UNCGameAudioManager.instance.voClimbFall.Play();
			UNCGamePlayerAnimation.instance.climbFall.Play();
        }
    }

    /// <summary>
    /// The guards keep HandleSwipeInput subscribed at most once, and unsubscribe it only when it
    /// was added.
    /// </summary>
    public override void SetRunning(bool state) {
        if (!state && isRunning) {	//stop running
            TouchInputHandler.onExactSwipe -= HandleSwipeInput;
            isRunning = state;
        }
        else if (state && !isRunning) {	//start running
            TouchInputHandler.onExactSwipe += HandleSwipeInput;
            isRunning = state;
        }
    }

    /// <summary>
    /// Aims the camera target at the mean position of this node and its climbable neighbours. A
    /// node at (0,0,0) with neighbours (2,0,0) and (0,2,0) gives (0.67,0.67,0). With no neighbours,
    /// the camera target stays put.
    /// </summary>
    public void SetCurrentNode(UNCClimbNode node) {
        currentNode = node;

        if (node.climbableNodes.Length > 0) {
            Vector3 center = currentNode.transform.position;
            foreach (UNCClimbNode neighbour in node.climbableNodes) {
                center += neighbour.transform.position;
            }
            center /= node.climbableNodes.Length + 1;
            cameraTargets.position = center;
        }
        playerAnchor.position = currentNode.playerAnchorPoint.position;
    }

    public void SetCurrentTargetTransform(Transform target) {
        targetTransform = target;
    }

    public override void ResetControl() {
        base.ResetControl();
        drakeRoot.localEulerAngles = Vector3.zero;
        dying = false;
		holdingNode = null;
		jumpState = JumpStates.none;
		bufferNode = null;
    }

	private void ArtificialSwipeToRight() {
		Vector2 newSwipe = Vector2.right;
		// sanity checks
		if (dying || !mActive) {
			return;
		}

		bufferNode = null;

		bool buffering = false;
		if (jumpState != JumpStates.none && !inputOkInExit) {
			buffering = true;
		}

		int targetedNode = -1;
		float bestDotProduct = -1f;
		for (int i = 0; i < currentNode.climbableNodes.Length; i++) {
			float tempDotProduct = Vector2.Dot(currentNode.climbableNodeTargetVectors[i], newSwipe.normalized);
			if (targetedNode<0 || tempDotProduct > bestDotProduct) {
				if (!currentNode.climbableNodes[i].IsFalling())
				{
					targetedNode = i;
					bestDotProduct = tempDotProduct;
				}
			}
		}
		if (targetedNode<0) {
			return;
		}
		if (bestDotProduct > successDotProduct) {
			if (buffering) {
				bufferNode = currentNode.climbableNodes[targetedNode];
				bufferTimer = bufferTime;
			} else {
                JumpToNode(currentNode.climbableNodes[targetedNode]);
            }
		}
	}

	/// <summary>
	/// Keeps the highest dot product between the normalized swipe and each target vector, skipping
	/// falling nodes. With target vectors (1,0) and (0,1) and a swipe of (3,1), the normalized
	/// swipe is about (0.95,0.32). The first node wins with 0.95, which beats successDotProduct
	/// 0.5, so the player jumps to it.
	/// </summary>
	private bool HandleSwipeInput(Vector2 exactSwipe) {
		// sanity checks
		if (dying || !mActive) {
			return true;
		}

		// A new swipe drops any older buffered one, even if this swipe then picks no node.
		bufferNode = null;
			
		bool buffering = false;
		if (jumpState != JumpStates.none && !inputOkInExit) {
			buffering = true;
		}

		int targetedNode = -1;
		float bestDotProduct = -1f;
		for (int i = 0; i < currentNode.climbableNodes.Length; i++) {
			float tempDotProduct = Vector2.Dot(currentNode.climbableNodeTargetVectors[i], exactSwipe.normalized);
			// targetedNode<0 lets the first non-falling node in even with a low score, and the
			// successDotProduct check below then decides.
			if (targetedNode<0 || tempDotProduct > bestDotProduct) {
				if (!currentNode.climbableNodes[i].IsFalling())
				{
					targetedNode = i;
					bestDotProduct = tempDotProduct;
				}
			}
		}
		if (targetedNode<0) {
			return true;
		}
		if (bestDotProduct > successDotProduct) {
			if (buffering) {
				bufferNode = currentNode.climbableNodes[targetedNode];
				bufferTimer = bufferTime;
			} else {
                JumpToNode(currentNode.climbableNodes[targetedNode]);
            }
		}
		return true;
	}

    /// <summary>
    /// LeaveNode must reach the old node before SetCurrentNode replaces it. All three timers
    /// restart, so the jump begins at enter, and playerAnchor moves to the new node now while
    /// drakeRoot waits for hang.
    /// </summary>
    private void JumpToNode(UNCClimbNode node) {
		currentNode.LeaveNode();
        bufferNode = null;
        UNCGamePlayerAnimation.instance.climbJump.weight = 0f;
		UNCGamePlayerAnimation.instance.climbJump.Play();
		inputOkInExit = false;
		jumpState = JumpStates.enter;
		enterTimer = enterTime;
		hangTimer = hangTime;
		exitTimer = exitTime;
        SetCurrentNode(node);
	}

    public void Strafe(ref Vector3 offset, float strafeFactor) {
        UNCGamePlayerStrafeManager.instance.filteredInput = Mathf.SmoothDamp(UNCGamePlayerStrafeManager.instance.filteredInput, InputManager.instance.horizontalInputNoDeadzone * horizontalInputFactor * strafeFactor, ref UNCGamePlayerStrafeManager.instance.currentVelocity, 0.1f, 8f);
        float oldStrafePos = UNCGamePlayerStrafeManager.instance.currentPosition;
        UNCGamePlayerStrafeManager.instance.currentPosition = Mathf.Lerp(UNCGamePlayerStrafeManager.instance.currentPosition, UNCGamePlayerStrafeManager.instance.filteredInput, Time.deltaTime * UNCGamePlayerStrafeManager.instance.strafeInputFilterStrength);
        offset += playerAnchor.right * UNCGamePlayerStrafeManager.instance.currentPosition;
        float positionChange = (UNCGamePlayerStrafeManager.instance.currentPosition - oldStrafePos);
        TiltRun(positionChange);
    }

    /// <summary>
    /// A change of -0.1 in a 0.02 s frame with threshold 10 gives -0.5, so runLeft is 0.5 and
    /// runRight is 0.
    /// </summary>
    public void TiltRun(float posChange) {
        float speed = Mathf.Clamp(posChange / (tiltBlendMaxTreshold * Time.deltaTime), -1f, 1f);
        if (speed < 0) {
            UNCGamePlayerStrafeManager.instance.runLeftWeight = -speed;
            UNCGamePlayerStrafeManager.instance.runRightWeight = 0;
        }
        else {
            UNCGamePlayerStrafeManager.instance.runLeftWeight = 0;
            UNCGamePlayerStrafeManager.instance.runRightWeight = speed;
        }
        //set swipe animations
        UNCGamePlayerAnimation.instance.runLeft.weight = UNCGamePlayerStrafeManager.instance.runLeftWeight;
        UNCGamePlayerAnimation.instance.runRight.weight = UNCGamePlayerStrafeManager.instance.runRightWeight;
    }

    private enum JumpStates {
		none,
		enter,
		hang,
        exit
    };
}
