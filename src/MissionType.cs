/// <summary>
/// Kind of race mission. Classic is scored by rank and TimeTrial by time, where lower is better.
/// </summary>
public enum MissionType
{
	Classic,
	Distance,
	Drift,
	Overtake,
	TimeTrial,
	SinglePlayer
}
