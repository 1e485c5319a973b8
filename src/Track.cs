using UnityEngine;
using Prime31;
using System.Collections.Generic;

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
    public Leaderboard(string _mode, ScoreType _scoreType, string _sceneName, string _android_id = "", string _ios_id = "")
	{
        mode        = _mode;
        scoreType		= _scoreType;
		sceneName   = _sceneName;
        androidId     = _android_id;
        iosId = _ios_id;
	}
}

/// <summary>
/// One track as TrackObj holds it. weather is the name of its weather icon sprite, km the length
/// shown on the track tile. timers holds one round timer per vehicle level; TrackObj.Init copies
/// them into the two per-level maps, which are rebuilt at every start and never saved.
/// </summary>
[System.Serializable]
public class Track
{
	public string sceneName;
	public string trackName;
	public int price;
	public PriceType priceType;
	public UIAtlas menuAtlas;
	public string menuSpriteName;
	public string weather;
	public float km;
	public Cubemap cubemap;
	public List<TrackValue> timers = new List<TrackValue>();

	[System.NonSerialized]
	public Dictionary<int, float> timersByVehicleLevel = new Dictionary<int, float>();
	[System.NonSerialized]
	public Dictionary<int, int> aiCountByVehicleLevel = new Dictionary<int, int>();

	public Track()
	{
	}
}
