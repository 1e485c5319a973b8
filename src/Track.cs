using UnityEngine;
using Prime31;

[System.Serializable]
public class Checkpoint
{
	public int vehicleLevel;
	public float extraTime;

	public Checkpoint() { }

	public Checkpoint(int _vehicleLevel, float _extraTime)
	{
		vehicleLevel = _vehicleLevel;
		extraTime = _extraTime;
	}
}
[System.Serializable]
public class Leaderboard
{	
    public string mode;
	public ScoreType scoreType;	
	public string sceneName;
    public int    gsId;
    public string   androidId;
	public string   iosId;

	public string leaderboardId;

	public Leaderboard() { }

    /// <summary>
    /// Store ids default to empty strings when they are not given. gsId and leaderboardId are left
    /// unset here.
    /// </summary>
    public Leaderboard(string _mode, ScoreType _scoreType, string _sceneName, string _andorid_id = "", string _ios_id = "")
	{
        mode        = _mode;
        scoreType		= _scoreType;
		sceneName   = _sceneName;
        androidId     = _andorid_id;
        iosId = _ios_id;
	}
}
