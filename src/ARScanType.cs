/// <summary>
/// What an AR scan is for. The value indexes ARManager.scanImageInfo, so the order is the order of
/// that array in the scene.
/// </summary>
public enum ARScanType
{
	None,
	Tokens,
	LBPKUnlock
}
