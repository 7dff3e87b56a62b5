using System.Collections.Generic;

/// <summary>
/// The analytics event of a game over, carrying the score last set under scoreParamKey.
/// </summary>
public class FlurryEventGameOver : FlurryEventBase
{
	public string scoreParamKey = "Score";
	
	private int score;
	
	public void SetScore( int newScore )
	{
		score = newScore;
	}
	
	protected override Dictionary<string, string> GetParams()
	{
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add( scoreParamKey, score.ToString() );
		return eventParams;
	}
}
