using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An analytics event set up in the inspector: DoFlurryEvent sends eventName through the Flurry
/// plug-in, with the parameters a subclass adds.
/// </summary>
public class FlurryEventBase : MonoBehaviour
{
	public string eventName;
	
	public virtual void DoFlurryEvent()
	{
		FlurryAndroid.logEvent( eventName, GetParams(), false );
	}
	
	protected virtual Dictionary<string, string> GetParams()
	{
		return new Dictionary<string, string>();
	}
}
