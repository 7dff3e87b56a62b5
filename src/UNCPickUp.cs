/*
 * Base for a collectible that shows, is picked up on trigger contact, plays a particle burst and
 * then hides once the burst ends. It follows the game lifecycle: Awake subscribes to initialize,
 * initialize subscribes to activate, and Update checks the burst only while the game is active.
 * Subclasses swap in borrowed visuals and extend PickUp, Show and Hide.
 */
using UnityEngine;
using System.Collections.Generic;

public class UNCPickUp : MonoBehaviour
{
	[SerializeField]
	protected ParticleSystem myParticleSystem;
	[SerializeField]
	protected Renderer visual;
	[SerializeField]
	protected Animation visualAnimation;
	[SerializeField]
	private string visualAnimationName;

	[SerializeField]
	protected int worth = 1;

	protected bool upgraded;
	
	private bool canBePickedUp;
	private bool playingParticle;

	private bool mActive;

	public List<UNCGamePickUpTrackerPart> reportTo = new List<UNCGamePickUpTrackerPart>();

	private void Awake()
	{
		UNCGame.onInitialize += Initialize;
		UNCGame.onDeinitialize += Deinitialize;
	}

	void OnDestroy()
	{
		UNCGame.onInitialize -= Initialize;
		UNCGame.onDeinitialize -= Deinitialize;
		Deinitialize();
	}
	
	protected virtual void Initialize()
	{
		UNCGame.onActivateGame += Activate;
		UNCGame.onDeactivateGame += Deactivate;
	}
	
	protected virtual void Deinitialize()
	{
		UNCGame.onActivateGame -= Activate;
		UNCGame.onDeactivateGame -= Deactivate;
	}
	
	private void Activate() { mActive = true; }
	private void Deactivate() { mActive = false; }
	
	private void Update()
	{
		if(!mActive) { return; }
		
		// Once the burst started by StartHide finishes, the pickup completes its hide.
		if(playingParticle && !myParticleSystem.isPlaying)
		{
			playingParticle = false;
			Hide();
		}
	}
	
	private void OnTriggerEnter()
	{
		// Only a shown pickup that has not yet been taken reacts, so a second contact during the
		// burst does nothing.
		if(canBePickedUp)
		{
			PickUp();
		}
	}
	protected virtual void PickUp()
	{
		foreach(UNCGamePickUpTrackerPart tracker in reportTo)
		{
			tracker.ReportPickUp();
		}

		StartHide();
	}
	
	public virtual void Upgrade()
	{
		upgraded = true;
	}

	public virtual void Show()
	{
		SetVisible(true);
	}

	public virtual void StartHide()
	{
		// Hides the model at once but leaves the full Hide to Update, after the particle stops.
		visual.enabled = false;
		playingParticle = true;
		myParticleSystem.Play();
		canBePickedUp = false;
	}

	public virtual void Hide()
	{
		upgraded = false;
		SetVisible(false);
	}

	protected virtual void SetVisible(bool visible)
	{
		if(myParticleSystem.isPlaying)
		{
			myParticleSystem.Stop();
		}
		playingParticle = false;
		canBePickedUp = visible;

		visual.enabled = visible;
		
		if(visualAnimation != null)
		{
			if(visible)
			{
				visualAnimation.Play();
			}
			else
			{
				visualAnimation.Stop();
			}
		}
	}
}
