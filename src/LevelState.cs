/// <summary>
/// Round state machine of a race, in the order a round passes through it.
/// </summary>
public enum LevelState
{
	Initialize,
	BeforeRace,
	NotStarted,
	Ready,
	Started,
	Timeout,
	RoundFinished,
	BonusRoundFinished,
	GameOver
}
