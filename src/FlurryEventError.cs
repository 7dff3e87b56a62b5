using System.Collections.Generic;

/// <summary>
/// An analytics event reporting an error: the message last set goes under errorParamKey.
/// </summary>
public class FlurryEventError : FlurryEventBase
{
	public string errorParamKey = "Error";
	
	private string errorMessage = string.Empty;
	
	public void SetErrorMessage( string message )
	{
		errorMessage = message;
	}
	
	protected override Dictionary<string, string> GetParams()
	{
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add( errorParamKey, errorMessage );
		return eventParams;
	}
}
