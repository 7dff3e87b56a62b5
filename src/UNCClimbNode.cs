/*
 * A spawned climbing block: PostSpawnSetup and then PostSpawnSetup2 copy its settings and links
 * from a UNCClimbNodeSpawn, and SetupNode resets it to its starting state. After that, TickNode
 * runs once per frame. It cycles the grabbable toggle if toggling is on, and once the block has
 * been touched it counts down to a fall. TouchNode and LeaveNode keep the player's holdingNode
 * pointing at at most one block, and Fall kills the player only if that block is still held.
 */
using UnityEngine;

public class UNCClimbNode : MonoBehaviour
{
  public bool canSpawnCoin;
  [SerializeField]
  private bool hide;
  [SerializeField]
  private bool boolToSaveEditorChanges;
  [SerializeField]
  private UNCGamePlayerClimb player;
  [SerializeField]
  private ParticleSystem[] shakeParticles;
  public UNCClimbPickUp pickup;
  [SerializeField]
  private float stableTime;
  [SerializeField]
  private float panicTime = 0.2f;
  [SerializeField]
  private float warningTime = 1.5f;
  [SerializeField]
  private float inTime = 1f;
  [SerializeField]
  private float outTime = 2f;
  [HideInInspector]
  public bool grabbable = true;
  /// <summary>
  /// Copied from canFall by SetupNode and cleared by SpecialStartToggle; while false, touching
  /// starts no fall countdown and no shaking.
  /// </summary>
  private bool fall = true;
  public int activateDangerSteps = 3;
  public Transform playerAnchorPoint;
  [SerializeField]
  private Animation blockAnimations;
  /// <summary>
  /// Fraction of the total stable time at which the block moves from idle to the first loosen clip;
  /// e.g. stableTime 2, extraStableTime 0 and 0.75 switch clips once fallTimer drops below 1.5.
  /// </summary>
  [SerializeField]
  private float loosen1Progress;
  [SerializeField]
  private float loosen2Progress;
  [SerializeField]
  private float loosen3Progress;
  [SerializeField]
  private string blockIdleName;
  [SerializeField]
  private string blockLoosen1Name;
  [SerializeField]
  private string blockLoosen2Name;
  [SerializeField]
  private string blockLoosen3Name;
  [SerializeField]
  private string blockFallName;
  [SerializeField]
  private Animation togglingAnimations;
  [SerializeField]
  private string warningName;
  [SerializeField]
  private string blockToggleInName;
  [SerializeField]
  private string blockToggleOutName;
  public bool canToggle;
  [SerializeField]
  private float toggleoffset;
  [SerializeField]
  private float extraOffset;
  public UNCConnectNodes connector;
  public UNCClimbNode[] climbableNodes;
  public Vector2[] climbableNodeTargetVectors;
  public UNCClimbDangerFalling[] activatesDangers;
  public bool canFall = true;
  [HideInInspector]
  public UNCClimbModuleTier currentTier;
  [HideInInspector]
  public bool touching;
  public bool toggling;
  [HideInInspector]
  public float extraStableTime;
  /// <summary>
  /// Counts down the current grabbable or non-grabbable phase; Toggle adds the next phase's length
  /// to it, so any overshoot below zero carries into the next phase.
  /// </summary>
  private float toggleTimer;
  private bool playedPanic;
  private bool beenTouched;
  private float fallTimer;
  private bool falling;
  private Vector3 startPos;
  private Vector3 startEuler;
  public UNCClimbDangerFalling danger;

  private void Awake()
  {
    // Caches the local pose so SetupNode can put the block back after the fall animation has moved
    // it.
    this.startPos = this.transform.localPosition;
    this.startEuler = this.transform.localEulerAngles;
  }

  public void PostSpawnSetup(UNCClimbNodeSpawn spawn)
  {
    this.hide = spawn.hide;
    this.player = spawn.player;
    this.canFall = spawn.canFall;
    this.stableTime = spawn.stableTime;
    this.panicTime = spawn.panicTime;
    this.canToggle = spawn.canToggle;
    this.warningTime = spawn.warningTime;
    this.inTime = spawn.inTime;
    this.outTime = spawn.outTime;
    this.toggleoffset = spawn.toggleoffset;
    this.extraOffset = spawn.extraOffset;
    // Maps each neighbouring spawn to the node it produced, so every spawn listed here must
    // already have spawned its node.
    this.climbableNodes = new UNCClimbNode[spawn.climbableNodes.Length];
    for (int index = 0; index < this.climbableNodes.Length; ++index)
      this.climbableNodes[index] = spawn.climbableNodes[index].spawned;
    this.climbableNodeTargetVectors = spawn.climbableNodeTargetVectors;
    // Only clears the reference; when the spawn has a danger, the serialized danger reference is
    // kept.
    if (!spawn.hasDanger)
      this.danger = null;
    this.activateDangerSteps = spawn.activateDangerSteps;
  }

  public void PostSpawnSetup2(UNCClimbNodeSpawn spawn)
  {
    // Reads the danger field of other spawned nodes, which their own PostSpawnSetup may have
    // nulled; running this after every node's first setup step makes those nulls show up here as
    // null entries.
    this.activatesDangers = new UNCClimbDangerFalling[spawn.activatesDangers.Length];
    for (int index = 0; index < this.activatesDangers.Length; ++index)
      this.activatesDangers[index] = spawn.activatesDangers[index].spawned.danger;
  }

  public bool IsFalling() => this.falling;

  public void SetupNode()
  {
    this.transform.localPosition = this.startPos;
    this.transform.localEulerAngles = this.startEuler;
    // Full countdown to a fall, e.g. stableTime 3 plus extraStableTime 1 gives 4 seconds after the
    // first touch.
    this.fallTimer = this.stableTime + this.extraStableTime;
    this.beenTouched = false;
    this.falling = false;
    this.blockAnimations.Play(this.blockIdleName);
    this.StopShaking();
    this.playedPanic = false;
    this.grabbable = true;
    // A toggling block starts grabbable, and its first toggle comes after outTime plus both
    // offsets; e.g. 2 + 0.5 + 0 switches it off after 2.5 seconds.
    this.toggleTimer = this.outTime + this.toggleoffset + this.extraOffset;
    this.fall = this.canFall;
    this.touching = false;
  }

  public void SetExtraStableTime(float time) => this.extraStableTime = time;

  public virtual void TickNode()
  {
    if (this.toggling)
    {
      this.toggleTimer -= Time.deltaTime;
      if (this.toggleTimer <= 0f)
        this.Toggle();
      else if (this.grabbable && this.toggleTimer <= this.warningTime)
        this.togglingAnimations.Play(this.warningName);
    }
    // The fall countdown runs only after the first touch, while falling is enabled and before the
    // block has fallen.
    if (!this.fall || this.falling || !this.beenTouched)
      return;
    this.fallTimer -= Time.deltaTime;
    // Moves forward only from the clip that is currently playing, so the block advances at most
    // one loosen stage per tick.
    if (this.blockAnimations.IsPlaying(this.blockIdleName))
    {
      if ((double) this.fallTimer < ((double) this.stableTime + (double) this.extraStableTime) * (double) this.loosen1Progress)
        this.blockAnimations.Play(this.blockLoosen1Name);
    }
    else if (this.blockAnimations.IsPlaying(this.blockLoosen1Name))
    {
      if ((double) this.fallTimer < ((double) this.stableTime + (double) this.extraStableTime) * (double) this.loosen2Progress)
        this.blockAnimations.Play(this.blockLoosen2Name);
    }
    else if (this.blockAnimations.IsPlaying(this.blockLoosen2Name) && (double) this.fallTimer < ((double) this.stableTime + (double) this.extraStableTime) * (double) this.loosen3Progress)
      this.blockAnimations.Play(this.blockLoosen3Name);
    if (!this.playedPanic && this.fallTimer <= this.panicTime)
      this.playedPanic = true;
    // Fall runs once the timer reaches zero; from then on the falling flag stops the countdown
    // until SetupNode.
    if (this.fallTimer > 0f)
      return;
    this.Fall();
  }

  public void SetToggling(bool state)
  {
    // Hidden blocks keep their current visuals and never enter toggle mode.
    if (this.hide)
      return;
    this.toggling = state;
    // Swaps the static block visuals for the toggling ones, so only one set is shown.
    this.blockAnimations.gameObject.SetActive(!state);
    this.togglingAnimations.gameObject.SetActive(state);
  }

  private void Toggle()
  {
    this.grabbable = !this.grabbable;
    // After switching, the timer gets the length of the new phase, e.g. a block that has just
    // become grabbable stays so for outTime.
    this.toggleTimer += this.grabbable ? this.outTime : this.inTime;
    this.togglingAnimations.Play(this.grabbable ? this.blockToggleOutName : this.blockToggleInName);
    if (this.grabbable)
      UNCGameAudioManager.instance.sfxClimbNodeToggleOut.Play(this.transform.position);
    else
      UNCGameAudioManager.instance.sfxClimbNodeToggleIn.Play(this.transform.position);
  }

  public void SpecialStartToggle()
  {
    // Starts the block in its non-grabbable phase with falling disabled; the first toggle back to
    // grabbable comes after inTime plus both offsets.
    this.fall = false;
    this.grabbable = false;
    this.toggleTimer = this.inTime + this.toggleoffset + this.extraOffset;
    this.togglingAnimations[this.blockToggleInName].speed = 1f;
    this.togglingAnimations.Play(this.blockToggleInName);
  }

  public void TouchNode()
  {
    // Only one block can be held at a time, so touching a second block while holding one is
    // ignored.
    if (this.player.holdingNode != null)
      return;
    this.touching = true;
    Debug.Log("touch sound " + this.name);
    UNCGameAudioManager.instance.voClimbJumpOut.Play();
    UNCGameAudioManager.instance.sfxClimbJumpOut.Play();
    this.player.holdingNode = this;
    foreach (UNCClimbDangerFalling dangerToActivate in this.activatesDangers)
    {
      // Null entries are skipped, and currentTier decides whether each listed danger is actually
      // triggered; currentTier must be set before the first touch.
      if (dangerToActivate != null && this.currentTier.CheckActivateDanger(dangerToActivate))
        dangerToActivate.ActivateDanger();
    }
    this.beenTouched = true;
    // Blocks that cannot fall still record the touch but do not shake.
    if (!this.fall)
      return;
    this.StartShaking();
  }

  public void ShowPickUp() => this.pickup.Show();

  public void HidePickUp() => this.pickup.Hide();

  public void LeaveNode()
  {
    if (this.player.holdingNode == this)
    {
      // Releases the player only from the block it actually holds; any other case only logs a
      // warning.
      this.player.holdingNode = null;
      this.touching = false;
      UNCGameAudioManager.instance.sfxClimbJumpIn.Play();
      UNCGameAudioManager.instance.voClimbJumpIn.Play();
    }
    else
      Debug.LogWarning("Player holdingNode != leavingNode (" + this.name + ")");
  }

  private void StartShaking()
  {
    foreach (ParticleSystem shakeParticle in this.shakeParticles)
    {
      if (!shakeParticle.isPlaying)
        shakeParticle.Play();
    }
  }

  private void StopShaking()
  {
    foreach (ParticleSystem shakeParticle in this.shakeParticles)
    {
      if (shakeParticle.isPlaying)
        shakeParticle.Stop();
    }
  }

  private void Fall()
  {
    this.falling = true;
    this.blockAnimations.Play(this.blockFallName);
    this.StopShaking();
    // A block that falls after the player has moved on removes nothing more than itself.
    if (this.player.holdingNode != this)
      return;
    this.player.Die("Falling Node");
  }
}
