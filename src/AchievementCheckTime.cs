/// <summary>
/// When an achievement condition is checked during a race.
/// </summary>
public enum AchievementCheckTime
{
	Runtime,
	RoundFinish,
	GameOver
}
