/*
 * Keeps one scene-wide instance that, when a death is reported, gathers the current module's
 * category name and the tier counters of four fixed categories, logs them and sends them as
 * parameters of an analytics event. The first instance to wake holds the static field, and later
 * ones remove their own component.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeathInformationContainer : MonoBehaviour
{
	[SerializeField] private UNCGameModuleController moduleController;
	[SerializeField] private UNCGameModuleCategory jungle;
	[SerializeField] private UNCGameModuleCategory temple;
	[SerializeField] private UNCGameModuleCategory climb;
	[SerializeField] private UNCGameModuleCategory balance;
	[SerializeField] private FlurryEventParams deathInfoFlurryEvent;

	public static DeathInformationContainer instance; // A static reference (is the same in every instance) to this instance (this single gameobject in the scene)
	
	void Awake()
	{
		if (instance != null)
		{
			// There is already another instance of this script!
			// Destroy this instance
			Destroy(this);
		}
		else
		{
			instance = this;
		}
	}

	public void ReportDeath(string killedBy)
	{
		// Must be called while the controller holds a current module, since the category is read
		// straight from it.
		string currentModule = moduleController.GetCurrentModule().category.name;
		// These are the raw counters each category raises when it closes, so they can exceed the
		// number of tiers that category has.
		int jungleDifficultyTierReached = jungle.GetCurrentTier();
		int templeDifficultyTierReached = temple.GetCurrentTier();
		int climbDifficultyTierReached = climb.GetCurrentTier();
		int balanceDifficultyTierReached = balance.GetCurrentTier();

		Debug.Log("Report:\n"
					+ "\tcurrentModuleType: " + currentModule + "\n"
					+ "\tkilledBy: " + killedBy + "\n"
					+ "\tjungleDifficultyTierReached: " + jungleDifficultyTierReached + "\n"
					+ "\ttempleDifficultyTierReached: " + templeDifficultyTierReached + "\n"
					+ "\tclimbDifficultyTierReached: " + climbDifficultyTierReached + "\n"
					+ "\tbalanceDifficultyTierReached: " + balanceDifficultyTierReached + "\n"
		);

		Dictionary<string, string> tempParams = new Dictionary<string, string>();
		tempParams.Add("Current Environment", currentModule);
		tempParams.Add("Killed by", killedBy);
		tempParams.Add("Jungle Difficulty", jungleDifficultyTierReached.ToString());
		tempParams.Add("Temple Difficulty", templeDifficultyTierReached.ToString());
		tempParams.Add("Climb Difficulty", climbDifficultyTierReached.ToString());
		tempParams.Add("Balance Difficulty", balanceDifficultyTierReached.ToString());
		// The keys are all distinct, as Add would throw on a repeated key; the filled dictionary
		// is handed to the event before it fires.
		deathInfoFlurryEvent.SetParams(tempParams);
		deathInfoFlurryEvent.DoFlurryEvent();
	}
}
