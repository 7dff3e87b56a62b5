using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows each tutorial once: PlayTutorial queues the child object named by the ID unless
/// PlayerPrefs "ID_Seen" is 1, and the queue shows one at a time, each for tutorialDuration
/// seconds of real time, setting "ID_Seen" to 1 as it shows. While inactive (SetActiveState(false),
/// e.g. during a transition) nothing is shown and the tutorial on screen is hidden.
/// </summary>
public class TutorialPanelManager : MonoBehaviour
{
	public static TutorialPanelManager instance;
	
	public float tutorialDuration = 4f;
	
	private Queue<string> tutorialQueue = new Queue<string>();
	private GameObject currentTutorial;
	private float hideTime;
	private bool isActive = true;
	
	void Awake()
	{
		instance = this;
		foreach( Transform tutorial in transform )
		{
			tutorial.gameObject.SetActive( false );
		}
	}
	
	void OnDestroy()
	{
		if( instance == this )
		{
			instance = null;
		}
	}
	
	void Update()
	{
		if( currentTutorial != null && Time.realtimeSinceStartup >= hideTime )
		{
			HideTutorial();
		}
		
		if( currentTutorial == null && isActive && tutorialQueue.Count > 0 )
		{
			ShowTutorial( tutorialQueue.Dequeue() );
		}
	}
	
	public void PlayTutorial( string tutorialID )
	{
		if( string.IsNullOrEmpty( tutorialID ) || PlayerPrefs.GetInt( tutorialID + "_Seen", 0 ) == 1 || tutorialQueue.Contains( tutorialID ) )
		{
			return;
		}
		tutorialQueue.Enqueue( tutorialID );
	}
	
	public void ClearTutorialQueue()
	{
		tutorialQueue.Clear();
	}
	
	public void SetActiveState( bool state )
	{
		isActive = state;
		if( !isActive )
		{
			HideTutorial();
		}
	}
	
	private void ShowTutorial( string tutorialID )
	{
		Transform tutorial = transform.Find( tutorialID );
		if( tutorial == null )
		{
			Debug.LogWarning( "TutorialPanelManager: no tutorial " + tutorialID );
			return;
		}
		
		PlayerPrefs.SetInt( tutorialID + "_Seen", 1 );
		currentTutorial = tutorial.gameObject;
		currentTutorial.SetActive( true );
		hideTime = Time.realtimeSinceStartup + tutorialDuration;
	}
	
	private void HideTutorial()
	{
		if( currentTutorial != null )
		{
			currentTutorial.SetActive( false );
			currentTutorial = null;
		}
	}
}
