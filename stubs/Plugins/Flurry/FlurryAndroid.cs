// Stand-in for the Flurry analytics plug-in: nothing is sent anywhere; each event is only logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FlurryAndroid
{
	public static void logEvent(string eventId, Dictionary<string, string> parameters, bool timed)
	{
		string values = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
		Debug.Log("Flurry event " + eventId + " (" + values + ")" + (timed ? " timed" : ""));
	}
}
