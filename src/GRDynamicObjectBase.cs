/*
 * Shared lifecycle for pooled level objects. ActivatePickup places, enables and shows the object;
 * DeactivatePickup hides it, clears its owner and parks it far away. Subclasses decide what
 * contact does before calling PickedUp, which ends in DeactivatePickup.
 */
using UnityEngine;

public class GRDynamicObjectBase : MonoBehaviour {
	public Collider pickupCollider;
	public Renderer[] renderers;

	/// <summary>
	/// The spline that last spawned this object. It is cleared on deactivation, so the spline's
	/// Free leaves the object alone once it has been reused elsewhere.
	/// </summary>
	public GRObjectSpline owner { get; private set; }

	/// <summary>
	/// Indicates whether the object is inside gameplay or pooled.
	/// </summary>
	public bool isEnabled { get; private set; }

	protected virtual void Awake () {
		isEnabled = false;
	}

	/// <summary>
	/// Solely responsible for cleaning up pickup. Called by children!
	/// </summary>
	public virtual void PickedUp () {
		DeactivatePickup();
	}

	public virtual void PickedUp (Collider other) {
		PickedUp();
	}

	public virtual void ActivatePickup (Vector3 targetPosition, Quaternion targetRotation) {
		transform.position = targetPosition;
		transform.rotation = targetRotation;

		ActivatePickup();
	}

	public virtual void ActivatePickup () {
		// Activating twice is logged, but activation still proceeds.
		if(isEnabled) {
			Debug.LogError("ALREADY ENABLED!");
		}

		isEnabled = true;

		if(pickupCollider != null) {
			pickupCollider.enabled = true;
		}

		foreach (Renderer rend in renderers) {
			rend.enabled = true;
		}
	}

	public virtual void DeactivatePickup () {
		isEnabled = false;
		owner = null;

		if(pickupCollider != null) {
			pickupCollider.enabled = false;
		}

		foreach(Renderer rend in renderers) {
			rend.enabled = false;
		}

		transform.position = -Vector3.one * 1000;
		transform.rotation = Quaternion.identity;
	}

	public virtual void SetOwner (GRObjectSpline newOwner) {
		owner = newOwner;
	}
}
