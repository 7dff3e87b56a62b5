/*
 * Exposes scene references to camera and look targets and to two achievements, through a static
 * instance. The first instance is kept, and any later duplicate removes its own component.
 */
using UnityEngine;

public class INFQuickReferenceManager : MonoBehaviour {
	
	public Transform czBreakableUseCamera;
    //reference for where the camera looks
    public Transform lookAtTransformTargetTransform;
    public Transform lookAtTransformTargetTransformCZ;
	
	public ProgressAchievement infRocketAchievementKillCreator;
	public IncrementalAchievement infObstacleAchievementKillRushersInThrow;
	public static INFQuickReferenceManager instance;
	
	void Awake() {
		if(instance != null) {
			// Destroys only this component, leaving the GameObject in place.
			Destroy(this);
			return;
		}
		instance = this;
	}
}
