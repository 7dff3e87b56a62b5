/// <summary>
/// What the Loading scene loads next: set levelToLoad, then load "Loading". It starts as the main
/// menu. lastLevel is the level that was left.
/// </summary>
public static class LoadingInfo
{
	public static string levelToLoad = "MainMenu";
	public static string lastLevel;
}
