/// <summary>
/// Kind of hi-score and leaderboard. TimeTrial scores are thousandths of a second, where lower is better.
/// </summary>
public enum ScoreType
{
	TotalScore,
	TimeTrial,
	Distance,
	Drift,
	Overtake
}
