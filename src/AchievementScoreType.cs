/// <summary>
/// Game services achievement kind: unlocked at once.
/// </summary>
public enum AchievementScoreType
{
	Standard
}
