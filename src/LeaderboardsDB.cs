/*
 * Lists the leaderboards, sets each one's id from androidId, and maps an id back to the
 * leaderboard's scene name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class AllLeaderboards
{
    public GameSettings settings;
    public List<Leaderboard> leaderboards = new List<Leaderboard>();
}

public class LeaderboardsDB : ScriptableObject 
{ 
    public AllLeaderboards allLeaderboards = new AllLeaderboards();

    public List<Leaderboard> leaderboards
    {
        get
        {
            return allLeaderboards.leaderboards;
        }
    }

	public  void Init(){
		foreach (Leaderboard ltable in leaderboards) {
			// A missing id is only logged, and the entry stays in the list with that empty or null
			// id.
			ltable.leaderboardId = ltable.androidId;
			if (string.IsNullOrEmpty (ltable.leaderboardId)) {
				Custom.LogError ("LEADERBOARD ID YOK: " + ltable.scoreType + " " + ltable.sceneName);
			}
		}
	}

	/// <summary>
	/// Linear scan that returns the sceneName of the first leaderboard whose leaderboardId equals
	/// the argument, or an empty string when none matches. It relies on Init having filled the ids.
	/// </summary>
	public string GetTrackNameByLeaderboardId(string _leaderboardId)
	{
		foreach (Leaderboard ltable in leaderboards) {
			if (ltable.leaderboardId.Equals (_leaderboardId)) {
				return ltable.sceneName;
			}
		}
		return string.Empty;
	}
}
