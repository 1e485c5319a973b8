/// <summary>
/// Game services achievement kind: unlocked at once, or unlocked by steps.
/// </summary>
public enum AchievementScoreType
{
	Standard,
	Incremental
}
