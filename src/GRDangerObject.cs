/*
 * A hazard that plays its effects on contact, hides its visual, and sends Kill to the game manager
 * target. It skips the base pickup, so it stays enabled until its spline frees it; ActivatePickup
 * undoes the effects.
 */
using UnityEngine;

public class GRDangerObject : GRDynamicObjectNontargeted {
	[SerializeField]
	ParticleSystem explosion;
	[SerializeField]
	ParticleSystem gibs;

	[SerializeField]
	Renderer visual;

	public override void PickedUp () {
		if(explosion) { explosion.Play(); }
		if(gibs) { gibs.Play(); }
		if(visual) { visual.enabled = false; }

		GameManagerMessageTarget.instance.SendMessage("Kill");
	}

	public override void ActivatePickup () {
		if(explosion) { explosion.Stop(); }
		if(gibs) { gibs.Stop(); }
		if(visual) { visual.enabled = true; }

		base.ActivatePickup();
	}
}
