/*
 * Describes a race setup and its goal. LevelValues holds laps, AI count, track and timers, and
 * Mission holds a type with a long target plus a float display target. PlayerMission pairs a
 * Mission with the player's live float score to decide completion and to format either value.
 * Completion compares against visualTargetScore, while TimeTrial text is built from the long
 * targetScore.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelValues
{
	public int laps;
	public int aiCount;
	public string track;
	public float countDownTimer;
	public float bonusStageTimer;

	public LevelValues()
	{
		laps = 0;
		aiCount = 0;
		track = string.Empty;
	}

	/// <summary>
	/// obj must be a Dictionary&lt;string, object&gt;. The two timers are parsed from their string
	/// form with float.Parse, which follows the current culture's decimal separator.
	/// </summary>
	public LevelValues(object obj)
	{
		var d = obj as Dictionary<string, object>;

		object t;

		if(d.TryGetValue("laps", out t))
			this.laps = Custom.ToInt32(t);

		if(d.TryGetValue("countDownTimer", out t))
			this.countDownTimer = float.Parse(t.ToString());

		if(d.TryGetValue("bonusStageTimer", out t))
			this.bonusStageTimer = float.Parse(t.ToString());

		if(d.TryGetValue("aiCount", out t))
			this.aiCount = Custom.ToInt32(t);

		if(d.TryGetValue("track", out t))
			this.track = (string)t;
	}

	public static LevelValues Parse(object obj)
	{
		return new LevelValues(obj);
	}
}

[System.Serializable]
public class Mission
{
	public string id;
	public MissionType missionType;
	public long targetScore;
	public float visualTargetScore;

	public Mission()
	{

	}
}

[System.Serializable]
public class PlayerMission
{
	public bool completed;
	public Mission mission = new Mission();
	public ReferenceContainer<float> playerScore = new ReferenceContainer<float>(0f);

	public PlayerMission()
	{

	}

	/// <summary>
	/// Returns Classic when mission is null, so toString and playerLongScore still work without a
	/// mission.
	/// </summary>
	public MissionType missionType
	{
		get
		{
			if(mission != null)
				return mission.missionType;
			return MissionType.Classic;
		}
	}

	public long playerLongScore
	{
		get
		{
			if(missionType == MissionType.TimeTrial)
				return Custom.Time2Long(playerScore.Value);
			return Custom.ToUInt32(playerScore.Value);
		}
	}

	public long missionTargetScore
	{
		get { return mission.targetScore; }
	}

	public void Reset()
	{
		completed = false;
		playerScore.Value = 0f;
	}

	/// <summary>
	/// TimeTrial and Classic need a positive score at or below the target: 82.0 against 83.5
	/// passes, while 0 fails because nothing has been scored yet. Every other type needs the score
	/// to reach the target.
	/// </summary>
	public bool CheckIsCompleted()
	{
		if(mission.missionType == MissionType.TimeTrial || mission.missionType == MissionType.Classic)
			completed = playerScore.Value > 0f && playerScore.Value <= mission.visualTargetScore;
		else
			completed = playerScore.Value >= mission.visualTargetScore;

		return completed;
	}

	/// <summary>
	/// Stores the given reference rather than a copy, so later changes to that Mission show through
	/// here.
	/// </summary>
	public void CopyMission(Mission _mission)
	{
		mission = _mission;
	}

	/// <summary>
	/// TimeTrial formats the long forms, playerLongScore and targetScore, while the other named
	/// types use the float display values. Any unlisted type falls back to plain number text.
	/// </summary>
	public string toString(bool _playerScore)
	{
		if(missionType == MissionType.Classic)
			return _playerScore ? Custom.ToRank(playerScore.Value) : Custom.ToRank(mission.visualTargetScore);

		if(missionType == MissionType.Distance)
			return _playerScore ? Custom.ToDistanceFormat(playerScore.Value) : Custom.ToDistanceFormat(mission.visualTargetScore);

		if(missionType == MissionType.Drift)
			return _playerScore ? Custom.ToHit(playerScore.Value) : Custom.ToHit(mission.visualTargetScore);

		if(missionType == MissionType.Overtake)
			return _playerScore ? Custom.ToString(playerScore.Value, false, false) : Custom.ToString(mission.visualTargetScore, false, false);

		if(missionType == MissionType.TimeTrial)
			return _playerScore ? Custom.Time2String(playerLongScore) : Custom.Time2String(mission.targetScore);

		return _playerScore ? Custom.ToString(playerScore.Value, false, false) : Custom.ToString(mission.targetScore, false, false);
	}
}
