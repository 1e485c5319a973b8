/*
 * Configures game modes for the menus. ModeCore ties a title, a Mode type reference, leaderboard
 * score types, a menu sprite, an active flag and vehicle and track lists together. Each
 * ModeTrackInfo pairs a TrackObj with a start time, a bonus stage timer and a lap count.
 */
using System;
using Prime31;
using TypeReferences;
using UnityEngine;

[System.Serializable]
public class ModeCore
{
	#region Variables

	public string title;
	
	public ClassTypeReference modeType;
	
	public ScoreType[] leaderboardScoreTypes;
	
	public UIAtlas menuAtlas;
	
	public string menuSpriteName;
	
	public ModeTrackInfo[] trackInfos = new ModeTrackInfo[1];
	
	public VehicleObj[] vehicles = new VehicleObj[3];

	public bool active = true;


	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="ModeCore"/> class.
	/// </summary>
	public ModeCore()
	{
		 
	}

	#endregion

	#region Functions

	/// <summary>
	/// Returns the first entry whose track scene name matches, or null. Every entry and its
	/// trackObj.m_track must be non-null for the loop to reach a match.
	/// </summary>
	public ModeTrackInfo FindTrackInfo(Track _track)
	{
		foreach(ModeTrackInfo info in this.trackInfos)
		{
			if(info.trackObj.m_track.sceneName.Equals(_track.sceneName))
				return info;
		}
		
		return null;
	}

	/// <summary>
	/// Copies references, so both instances share the same trackInfos, vehicles and
	/// leaderboardScoreTypes arrays.
	/// </summary>
	public void Clone(ModeCore _clone)
	{  
		this.title = _clone.title;		
		this.trackInfos = _clone.trackInfos;
		this.vehicles = _clone.vehicles;
		this.modeType = _clone.modeType;
		this.leaderboardScoreTypes = _clone.leaderboardScoreTypes;
		this.menuAtlas = _clone.menuAtlas;
		this.menuSpriteName = _clone.menuSpriteName;  
		this.active = _clone.active;
	}

	#endregion
}
[System.Serializable]
public class ModeTrackInfo
{
	#region Variables

	public TrackObj	trackObj;
	
	public float 	startTime;

	public float 	bonusStageTimer;

	public int 		laps;


	#endregion
	#region Constructors

	public ModeTrackInfo(TrackObj _trackObj, float _startTime, int _laps, float _bonusTimer)
	{
		this.trackObj = _trackObj;
		this.startTime = _startTime;
		this.laps = _laps;
		this.bonusStageTimer = _bonusTimer;
	}
	
	public ModeTrackInfo()
	{		
	}
	
	#endregion
}
