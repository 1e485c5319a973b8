/*
 * Models score challenges between two players. ChallengeData is built from a decoded JSON
 * dictionary. It stores the challenger's score as mission.targetScore and the opponent's as
 * challenged_score; SetScore raises one side, and the winner queries compare both through
 * Custom.GetMaxScore, with -1 standing for a draw. ChallengedGame wraps a ChallengerGame (the
 * challenger's mission, track and vehicle) together with the opponent's score. ChallengeResult and
 * MyChallengeResult hold finished outcomes.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Prime31;


[System.Serializable]
public class ChallengeData
{
	public long id;
	public long challenger_id;  
	public long challenged_id;
	public long challenged_score;
	public string challenger_name;
	public string vehicle_id;
	public int vehicle_level;
	public Mission mission ;		
	public LevelValues level_values = new LevelValues();
    public bool isChallengerGame; 
	public SavedReplayObject replay_data;
 
	 
	public ChallengeData()
	{
		 
	}
	
	/// <summary>
	/// obj must be a Dictionary&lt;string, object&gt;, otherwise d is null and the first lookup
	/// throws. Every key is optional, and a missing one leaves its field at the default. Ids and
	/// scores are unboxed straight to long, so the decoder must have boxed them as long;
	/// vehicle_level goes through Custom.ToInt32 instead.
	/// </summary>
	public ChallengeData(object obj)
	{
		var d = obj as Dictionary<string, object>;	
		object t;

		if(d.TryGetValue("id", out t))
			this.id = (long)t;

		if(d.TryGetValue("challenger_id", out t))
			this.challenger_id = (long)t;

		if(d.TryGetValue("challenged_id", out t))
			this.challenged_id = (long)t;

		if(d.TryGetValue("challenged_score", out t))
			this.challenged_score = (long)t;

		if(d.TryGetValue("challenger_name", out t))
			this.challenger_name = (string) t;

		if(d.TryGetValue("vehicle_id", out t))
			this.vehicle_id = (string)t;
		
		if(d.TryGetValue("vehicle_level", out t))
			this.vehicle_level = Custom.ToInt32(t);

		// level_values and mission are decoded from their nested objects by the Json helper, and
		// replay_data goes through SavedReplayObject.Parse.
		if(d.TryGetValue("level_values", out t))
			this.level_values = Json.decodeObject<LevelValues>(t);	
		
		if(d.TryGetValue("mission", out t))
			this.mission = Json.decodeObject<Mission>(t);		
		

		if(d.TryGetValue("replay_data", out t))
			this.replay_data = SavedReplayObject.Parse(t);
		
		if(d.TryGetValue("isChallengerGame", out t))
			this.isChallengerGame = (bool)t;

	}
	
	/// <summary>
	/// This is a shallow copy: level_values, mission and replay_data stay shared with the source. A
	/// later SetScore on either instance therefore changes the same mission.
	/// </summary>
	public void Clone(ChallengeData _clone)
	{
		this.id = _clone.id;
		this.challenger_id = _clone.challenger_id;
		this.challenged_id = _clone.challenged_id;
		this.challenged_score = _clone.challenged_score;
		this.challenger_name = _clone.challenger_name;
		this.vehicle_id = _clone.vehicle_id;
		this.vehicle_level = _clone.vehicle_level;
		this.level_values = _clone.level_values;
		this.mission = _clone.mission;
		this.replay_data = _clone.replay_data;
		this.isChallengerGame = _clone.isChallengerGame;
	}
		 

	public void SetReplayData(ReplayData replayData)
	{
		this.replay_data = replayData.toSavedReplayObject();
	}
	
	/// <summary>
	/// In the challenger's own game the new score updates mission.targetScore; otherwise it updates
	/// challenged_score. Either side keeps whichever of its old and new value Custom.GetMaxScore
	/// returns.
	/// </summary>
	public void SetScore(long _score)
	{
		if(isChallengerGame)
		{
			this.mission.targetScore = Custom.GetMaxScore(this.mission.missionType, this.mission.targetScore,_score);
			
			// TimeTrial targets are shown divided by 1000, so 83500 becomes 83.5. Other types show
			// the raw target.
			if(this.mission.missionType.Equals(MissionType.TimeTrial))
				this.mission.visualTargetScore = this.mission.targetScore / 1000f;
			else
				this.mission.visualTargetScore = this.mission.targetScore;
		}
		else
		{
			this.challenged_score = Custom.GetMaxScore(this.mission.missionType, this.challenged_score,_score);
		}
	}
	
	/// <summary>
	/// Equal scores return -1, which IsChallengeDraw and IsLoser test for; for example, 500 against
	/// 500 gives -1. Otherwise the challenged player wins when Custom.GetMaxScore returns
	/// challenged_score, and the challenger wins in all other cases.
	/// </summary>
	public long GetWinnerId()
	{
		if(challenged_score.Equals(mission.targetScore))
			return -1;
		else
			return Custom.GetMaxScore(mission.missionType, challenged_score, mission.targetScore).Equals(challenged_score) ? challenged_id : challenger_id;
	}

	/// <summary>
	/// Follows the same draw rule as GetWinnerId: -1 on equal scores, otherwise the score
	/// Custom.GetMaxScore picks.
	/// </summary>
	public long GetWinnerScore()
	{
		if(challenged_score.Equals(mission.targetScore))
			return -1;
		else 
			return Custom.GetMaxScore(mission.missionType, challenged_score, mission.targetScore);
	}

	public long GetChallengerScore()
	{
		return mission.targetScore;
	}

	public bool IsWinner(long _clientId)
	{ 
		return GetWinnerId().Equals(_clientId);
	}

	/// <summary>
	/// Any id that is not the winner counts as a loser once the result is not a draw. That includes
	/// ids belonging to neither player.
	/// </summary>
	public bool IsLoser(long _clientId)
	{
		long w = GetWinnerId();
		return !w.Equals(_clientId) && !w.Equals(-1L);
	}

	public bool IsChallengeDraw()
	{
		return GetWinnerId().Equals(-1L);
	}
	
	/// <summary>
	/// A challenge counts as played only once an opponent id and a positive score are both set, so
	/// a score of 0 still reads as unplayed.
	/// </summary>
	public bool IsPlayed()
	{
		return this.challenged_id > 0 && this.challenged_score > 0;
	}

	public static ChallengeData Parse(object obj)
	{
		return new ChallengeData(obj);
	}
}

[System.Serializable]
public class ChallengeResult
{
	public long server_id;
	public long challenger_id;
	public long challenger_score;
	public string challenger_name;
	public long challenged_id;
	public long challenged_score;
	public string challenged_name;
	public long winner_id;
	public string track_name;
	public string challenger_vehicle;
	public int challenger_vehicle_level;
	public string challenged_vehicle;
	public int challenged_vehicle_level;
	public bool sent;
	
	public ChallengeResult()
	{
		
	}

	public ChallengeResult(ChallengeResult _challengeResult)
	{
		this.server_id = _challengeResult.server_id;
		this.challenger_id = _challengeResult.challenger_id;
		this.challenger_score = _challengeResult.challenger_score;
		this.challenger_name = _challengeResult.challenger_name;
		this.challenged_id = _challengeResult.challenged_id;
		this.challenged_score = _challengeResult.challenged_score;
		this.challenged_name = _challengeResult.challenged_name;
		this.winner_id = _challengeResult.winner_id;
		this.track_name = _challengeResult.track_name;
		this.challenger_vehicle = _challengeResult.challenger_vehicle;
		this.challenger_vehicle_level = _challengeResult.challenger_vehicle_level;
		this.challenged_vehicle = _challengeResult.challenged_vehicle;
		this.challenged_vehicle_level = _challengeResult.challenged_vehicle_level;
		this.sent = _challengeResult.sent;
	}

	/// <summary>
	/// The draw is decided by equal scores alone; winner_id is not consulted.
	/// </summary>
	public bool isDraw()
	{
		return challenged_score == challenger_score;
	}

	public bool isWinner(long user_id)
	{
		return !this.isDraw() && user_id.Equals(winner_id);
	}
	
	/// <summary>
	/// When the scores differ, every id other than winner_id counts as a loser.
	/// </summary>
	public bool isLoser(long user_id)
	{
		return !this.isDraw() && !user_id.Equals(winner_id);
	}
}

[System.Serializable]
public class ChallengedGame
{
	public int server_id;
	public UserFriend friend;
	public ChallengerGame challenger_result;
	public long challenged_score;
	
	public ChallengedGame()
	{
		 
	}
	
	/// <summary>
	/// challenger_result goes through ChallengerGame's copy constructor, which still shares mission
	/// and level_values with the source; friend is shared directly.
	/// </summary>
	public ChallengedGame(ChallengedGame _challengedGame)
	{
		this.server_id = _challengedGame.server_id;
		this.friend = _challengedGame.friend;
		this.challenger_result = new ChallengerGame(_challengedGame.challenger_result);
		this.challenged_score = _challengedGame.challenged_score;
	}
	
	/// <summary>
	/// obj must be a Dictionary&lt;string, object&gt;. server_id is converted with Custom.ToInt32
	/// and challenged_score with Custom.ToUInt32, while friend and challenger_result are decoded as
	/// nested objects.
	/// </summary>
	public ChallengedGame(object obj)
	{
		var d = obj as Dictionary<string, object>;
		
		object t;

		if(d.TryGetValue("server_id", out t))
			this.server_id = Custom.ToInt32(t);
		
		if(d.TryGetValue("friend", out t))
			this.friend = Json.decodeObject<UserFriend>(t);
		
		if(d.TryGetValue("challenger_result", out t))
			this.challenger_result = ChallengerGame.Parse(t);	
		
		if(d.TryGetValue("challenged_score", out t))
			this.challenged_score = Custom.ToUInt32(t);		
		
	}
	
	public static ChallengedGame Parse(object obj)
	{
		return new ChallengedGame(obj);
	}
	
	public string GetChallengerVehicleId()
	{
		return this.challenger_result.vehicle_id;
	}
	
	public int GetChallengerVehicleLevel()
	{
		return this.challenger_result.vehicle_level;
	}
	
	public MissionType GetMissionType()
	{
		return this.challenger_result.mission.missionType;
	}
	
	public long GetChallengerScore()
	{
		return this.challenger_result.mission.targetScore;
	}
	
	public bool isPlayed()
	{
		return this.challenged_score > 0L;
	}
	
	public string GetTrack()
	{
		return this.challenger_result.level_values.track;
	}

	/// <summary>
	/// A draw needs a played game, meaning a challenged score above 0, that exactly equals the
	/// challenger's target score.
	/// </summary>
	public bool isChallengeDraw()
	{
		return this.isPlayed() && GetChallengerScore().Equals(challenged_score);
	}

	/// <summary>
	/// After ruling out unplayed games and draws, the player wins only if Custom.GetMaxScore picks
	/// their score and that score is positive.
	/// </summary>
	public bool isWinner()
	{
		if(!isPlayed()) return false;
		if(isChallengeDraw()) return false;

		long mx = Custom.GetMaxScore(GetMissionType(), this.challenged_score, GetChallengerScore());
		return mx > 0 && mx.Equals(this.challenged_score);
	}
	
	/// <summary>
	/// Mirrors isWinner: outside unplayed games and draws, the player loses whenever
	/// Custom.GetMaxScore picks a value other than challenged_score.
	/// </summary>
	public bool isLoser()
	{
		if(!isPlayed()) return false;
		if(isChallengeDraw()) return false;
		return !Custom.GetMaxScore(GetMissionType(), this.challenged_score, GetChallengerScore()).Equals(this.challenged_score);
	}
}

[System.Serializable]
public class ChallengerGame 
{
	public LevelValues level_values;
	public Mission mission;
	public string vehicle_id;
	public int vehicle_level;
	
	public ChallengerGame()
	{
		 
	}
	
	public ChallengerGame(Mission _mission, LevelValues _levelValues, string _vehicleId, int _vehicleLevel)
	{
		mission = _mission;
		level_values = _levelValues;
		vehicle_id = _vehicleId;
		vehicle_level = _vehicleLevel;
	}
	
	/// <summary>
	/// obj must be a Dictionary&lt;string, object&gt;. Missing keys leave fields null or 0, and
	/// GetTrack or GetMissionType on ChallengedGame then throw on a null level_values or mission.
	/// </summary>
	public ChallengerGame(object obj)
	{
		var d = obj as Dictionary<string, object>;
		
		object t;
				 
		if(d.TryGetValue("vehicle_id", out t))
			this.vehicle_id = (string)t;
		
		if(d.TryGetValue("vehicle_level", out t))
			this.vehicle_level = Custom.ToInt32(t);
		
		if(d.TryGetValue("level_values", out t))
			this.level_values = Json.decodeObject<LevelValues>(t);	
				
		if(d.TryGetValue("mission", out t))
			this.mission = Json.decodeObject<Mission>(t);		
		
	}

	public ChallengerGame(ChallengerGame _game)
	{
		level_values = _game.level_values;
		mission = _game.mission;
		vehicle_id = _game.vehicle_id;
		vehicle_level = _game.vehicle_level;
	}
	
	public static ChallengerGame Parse(object obj)
	{
		return new ChallengerGame(obj);
	}
}

[System.Serializable]
public class MyChallengeResult
{
	public long client_id;
	public string opponent_name;
	public long opponent_score;
	public long my_score;
	
	public MyChallengeResult()
	{
		
	}
}
