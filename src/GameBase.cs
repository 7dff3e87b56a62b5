using UnityEngine;

/// <summary>
/// One game of a family: the main game or a bonus minigame. The manager drives it through these
/// calls; each runs its routine on behaviourToPlayFrom, since the game's own object can be
/// deactivated while the routine runs, and returns that routine so the manager can wait for it.
/// </summary>
public abstract class GameBase : MonoBehaviour
{
	public abstract Coroutine StartGame( MonoBehaviour behaviourToPlayFrom, int variant = -1 );
	
	public abstract Coroutine SuspendGame( MonoBehaviour behaviourToPlayFrom, int variant = -1 );
	
	public abstract Coroutine StopGame( MonoBehaviour behaviourToPlayFrom, int variant = -1 );
	
	public abstract Coroutine AbortGame( MonoBehaviour behaviourToPlayFrom, int variant = -1 );
	
	public abstract Coroutine ResetPlayer( MonoBehaviour behaviourToPlayFrom, int variant = -1 );
	
	/// <summary>
	/// Games without a death sequence keep this: nothing to play, so null, which a yield
	/// waits one frame on.
	/// </summary>
	public virtual Coroutine KillPlayer( MonoBehaviour behaviourToPlayFrom, int variant )
	{
		return null;
	}
}
