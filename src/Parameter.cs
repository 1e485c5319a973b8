/// <summary>
/// Game value an achievement condition is checked against.
/// </summary>
public enum Parameter
{
	Cups,
	GoldCup,
	SilverCup,
	BronzeCup,
	TotalDrift,
	FinishedRounds,
	Revive,
	CurrentRound,
	ExtendedTime,
	Distance,
	RuntimeDistance,
	Overtake
}
