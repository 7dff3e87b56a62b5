/// <summary>
/// The game an achievement belongs to. The achievements menu lists each category on its own, and a
/// game scene's MissionController picks its missions from its own category.
/// </summary>
public enum AchievementCategory
{
	LBPK,
	INF,
	UNC,
	GR
}
