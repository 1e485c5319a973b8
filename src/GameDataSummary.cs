using System;

/// <summary>
/// Summary of the progress stored on the server at the last sync, saved under the Easy Save key
/// "UzakProfil" for the progress windows. last_sync is UTC Unix seconds.
/// </summary>
[Serializable]
public class GameDataSummary
{
	public int money;
	public int gold;
	public int vehicleCount;
	public int trackCount;
	public long bestTime;
	public long bestDrift;
	public long bestDistance;
	public long last_sync;
	public bool isDifferent;

	public GameDataSummary()
	{
	}
}
