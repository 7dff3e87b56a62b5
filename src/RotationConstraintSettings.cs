using UnityEngine;

/// <summary>
/// One preset for RotationConstraint: the transform whose rotation it follows.
/// </summary>
[System.Serializable]
public class RotationConstraintSettings {
	public Transform target;
}
