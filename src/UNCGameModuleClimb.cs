/*
 * Runs a climbing segment. Placing the module sets up every listed climb node and falling danger.
 * Activating it randomly shows decorative objects, shows the free coins and starts the shared
 * waterfall ambience. Deactivating it hides node pickups and coins and releases the audio.
 * PlayModule runs a per-frame coroutine that ticks dangers and nodes and feeds input to the player
 * until the player reaches a node with no climbable neighbours and finishes moving off it. The
 * coroutine applies a time-scale override for its whole run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UNCGameModuleClimb : UNCGameModuleBase
{
	[SerializeField]
	private string tutorialID;
	
	[SerializeField]
	private UNCGamePlayerClimb playerControl;
	
	[SerializeField]
	private UNCCameraControllerClimb cameraControl;
	
	[SerializeField]
	private UNCClimbNode startNode;

	[SerializeField]
	private Transform nextPosition;

	[SerializeField]
	private Transform waterfallAudioPosition;

	[SerializeField]
	private UNCPickUpCoin[] freeCoins;

	[SerializeField]
	private GameObject[] randomObjects;

	[SerializeField]
	private float randomObjectChance;
	
	private BaseSFX waterfallAudio;

    public UNCClimbDangerFalling[] dangers;
    public UNCClimbNode[] climbNodes;

    #region Actions [ContextMenu("...")]
    [ContextMenu("Find Climbnodes")]
    void FindClimbNodes()
    {
        // GetComponentsInChildren without an argument skips inactive objects. The array it fills
        // is the one that PlaceModule, SetActiveState and ClimbRoutine iterate.
        climbNodes = gameObject.GetComponentsInChildren<UNCClimbNode>();
    }
    #endregion

    public override Coroutine PlayModule()
    {
        return StartCoroutine(ClimbRoutine());
    }
    
    public override UNCGameModuleBase PlaceModule(UNCModuleSpawnInfo spawnPosition)
    {
        // Every node and danger is set up on each placement, before the base class positions the
        // module.
        foreach (UNCClimbNode climbNode in climbNodes)
        {
            climbNode.SetupNode();
        }
        foreach (UNCClimbDangerFalling d in dangers)
        {
            d.SetupDanger();
        }

        UNCGameModuleBase returnModule = base.PlaceModule(spawnPosition);

		// waterfallAudio is only non-null while the module is active, so placing an inactive
		// module leaves the shared ambience untouched.
		if (waterfallAudio != null)
		{
			waterfallAudio.transform.localPosition = waterfallAudioPosition.position;
		}

		return returnModule;
    }

    public override void SetActiveState(bool state)
    {
        base.SetActiveState(state);
        
        if (state)
        {
            // All random objects are hidden first, so none stays visible from an earlier
            // activation.
            foreach (GameObject randomObject in randomObjects)
            {
                randomObject.SetActive (false);
            }

			foreach (GameObject randomObject in randomObjects)
			{
				// Each object is rolled independently. With a chance of 0.3 and 10 objects, about
				// 3 show on average; a chance of 0 or less shows none.
				if (UnityEngine.Random.value < randomObjectChance)
				{
					randomObject.SetActive (true);
				}
			}
			
			foreach (UNCPickUpCoin coin in freeCoins)
            {
                coin.Show();
            }

			// Keeping the reference lets deactivation stop and reset this shared ambience source.
			waterfallAudio = UNCGameAudioManager.instance.ambWaterfall;
			waterfallAudio.Play ();
        }
        else
        {
            foreach (UNCClimbNode node in climbNodes)
            {
                node.HidePickUp();
            }

            foreach (UNCPickUpCoin coin in freeCoins)
            {
                coin.Hide();
            }

			// The reference is dropped after stopping, so a later PlaceModule on an inactive
			// module does not move the source.
			if (waterfallAudio != null)
			{
				waterfallAudio.Stop();
				waterfallAudio.transform.localPosition = Vector3.zero;
				waterfallAudio = null;
			}
        }
    }
    
    public override UNCModuleSpawnInfo GetNextPosition()
    {
        return new UNCModuleSpawnInfo(nextPosition.position, Quaternion.identity);
    }

    IEnumerator ClimbRoutine()
    {
        playerControl.ResetControl();
        
        // The start node becomes both current and holding node, so the loop condition is true on
        // the first frame.
        startNode.TouchNode();
        playerControl.SetCurrentNode(startNode);
        playerControl.holdingNode = startNode;
        
        foreach (UNCClimbNode node in climbNodes)
        {
            if (node.toggling)
            {
                node.SpecialStartToggle();
            }
        }
        
        // distance only matters once the player is on a node without climbable neighbours. Until
        // then it is held at Infinity each frame.
        float distance = 0f;
        bool reachedFinal = false;

        // The tutorial appears after one second of unpaused loop time and plays once.
        float delayTut = 1.0f;
        bool playedTut = false;

        UNCTimeScaleController.instance.SetOverride(1.25f);
        // && binds before ||. The loop runs while the player holds a current node that has
        // neighbours, or while distance exceeds 0.05. On reaching the final node, the Infinity
        // from the previous frame keeps the loop going. The exit branch then replaces it with the
        // distance ActOnInput(1f) returns, until that drops to 0.05 or less.
        while (playerControl.currentNode.climbableNodes.Length > 0 && playerControl.holdingNode == playerControl.currentNode || distance > 0.05f)
        {
            // Prepare for the minigame
            while (!mActive || mPaused || prepairingForMinigame) { yield return null; }

            if (!playedTut)
            {
                delayTut -= Time.deltaTime;

                if (delayTut < 0f)
                {
                    TutorialPanelManager.instance.PlayTutorial(tutorialID);
                    playedTut = true;
                }
            }
            
            foreach (UNCClimbDangerFalling danger in dangers)
            {
                danger.UpdateDanger();
            }

            foreach (UNCClimbNode node in climbNodes)
            {
                node.TickNode();
            }

            if (playerControl.currentNode.climbableNodes.Length > 0)
            {
                playerControl.ActOnInput(0f);

                // Infinity also keeps the loop alive while holdingNode differs from currentNode
                // during a move.
                distance = Mathf.Infinity;

                // The camera stays where it is while the player is dying.
                if (!playerControl.dying)
                {
                    cameraControl.UpdateCameraPos();
                    cameraControl.UpdateCameraLookAt();
                }
            }
            else
            {
                // Audio clip
                if (!reachedFinal)
                {
                    // The outro voice plays only on the first frame at the final node.
                    reachedFinal = true;
                    UNCGameAudioManager.instance.voClimbOutro.Play();
                }

                distance = playerControl.ActOnInput(1f);
                
                cameraControl.UpdateCameraPosExit();
                cameraControl.UpdateCameraLookAtExit();
            }
            
            yield return null;
        }
        // The override is only cancelled here, after the loop ends.
        UNCTimeScaleController.instance.CancelOverride();
    }

    [ContextMenu("Find Dangers")]
    void FindDangers()
    {
        dangers = GetComponentsInChildren<UNCClimbDangerFalling>();
    }
}
