/// <summary>
/// Owner of a recorded replay; saved as its number.
/// </summary>
public enum RacerType
{
	Player,
	Ghost,
	AI
}
