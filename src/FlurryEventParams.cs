using System.Collections.Generic;

/// <summary>
/// An analytics event sent with the parameters last set.
/// </summary>
public class FlurryEventParams : FlurryEventBase
{
	private Dictionary<string, string> eventParams = new Dictionary<string, string>();
	
	public void SetParams( Dictionary<string, string> newParams )
	{
		eventParams = newParams;
	}
	
	protected override Dictionary<string, string> GetParams()
	{
		return eventParams;
	}
}
