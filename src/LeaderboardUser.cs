using System;

/// <summary>
/// One row of a game services leaderboard: the player's rank and score text as the service
/// formats it.
/// </summary>
[Serializable]
public class LeaderboardUser
{
	public string leaderboardId;
	public string playerId;
	public string username;
	public string score;
	public int rank;

	public LeaderboardUser()
	{
	}
}
