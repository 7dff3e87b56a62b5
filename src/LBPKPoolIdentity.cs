/// <summary>
/// Names a pool of LBPKDynamicObjectManager: one per kind of pooled pickup or obstacle.
/// </summary>
public enum LBPKPoolIdentity
{
	Score,
	Special,
	SuperSpecial,
	Boost,
	Jump,
	Obstacle
}
