/// <summary>
/// Section of the player data sent with a server sync.
/// </summary>
public enum SyncDataType
{
	All,
	Finance,
	Vehicles,
	Statics,
	HiScores,
	Tracks
}
