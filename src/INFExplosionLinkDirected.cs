/*
 * Spawns an explosion through the inherited setup, turns it to face the destructible's average hit
 * normal when one is assigned, then plays it.
 */
using UnityEngine;

public class INFExplosionLinkDirected : INFExplosionLink {
	[SerializeField] private INFDestructible destructible;
	
	public override void CreateExplosion()
	{
		INFExplosion explosion = SetupExplosion();
		if (explosion != null)
		{
			if (destructible)
			{
				explosion.transform.up = destructible.hitAverageNormal;
			}
			explosion.StartPlaying();
		}
	}
}
