/*
 * Bundles what a play session needs into one serializable object: level values, missions, an
 * optional core, career ids, replay recordings and challenge records. Each constructor matches one
 * way a session starts. The challenge constructors build the level values and a one-mission array
 * from the challenge record, then attach the replays. The subclasses forward to these constructors
 * or add nothing.
 */
using System;

[Serializable]
public class Mode {
	public Mode() {}
	public Mode(ModeCore _modeCore) {modeCore = _modeCore;}
	public Mode(LevelValues m_levelValues, Mission[] m_missions){
		levelValues = m_levelValues;
		missions = m_missions;
	}
	public Mode(LevelValues m_levelValues, Mission[] m_missions, ModeCore m_modeCore){
		levelValues = m_levelValues;
		missions = m_missions;
		modeCore = m_modeCore;
	}
	/// <summary>
	/// Career sessions copy level values and missions from the event and keep its season and event
	/// ids.
	/// </summary>
	public Mode(CareerEvent e):this(e.levelValues, e.missions){
		seasonId = e.seasonId;
		eventId = e.id;
	}
	public Mode(ReplayData _repData){
		replayData = _repData;
	}
	/// <summary>
	/// A challenged session plays the challenger's level and single mission. Its replay goes into
	/// challengeReplayData, not replayData, and the game and result are rebuilt as new instances
	/// through their own constructors.
	/// </summary>
	public Mode(ChallengedGame _challengedGame, ReplayData _repData, ChallengeResult _challengeResult) 
		: this(_challengedGame.challenger_result.level_values, new Mission[]{_challengedGame.challenger_result.mission}){
		challengeReplayData = _repData;
		challengedGame = new ChallengedGame(_challengedGame);
		challengeResult = new ChallengeResult(_challengeResult);

	}

	public Mode(ChallengerGame _challengerGame, ReplayData _repData) : 
	this(_challengerGame.level_values, new Mission[]{_challengerGame.mission}){
		replayData = _repData;
		challengerGame = _challengerGame;
	}

	/// <summary>
	/// With no recording given, a fresh ReplayData is created so that replayData is not null for
	/// the challenger's run.
	/// </summary>
	public Mode(ChallengerGame _challengerGame) : 
	this(_challengerGame.level_values, new Mission[]{_challengerGame.mission}){
		challengerGame = _challengerGame;
		replayData = new ReplayData();
	}
	public virtual ModeCore modeCore {get;set;}
	public virtual LevelValues levelValues {get;set;}
	public virtual Mission[] missions {get;set;}
	public virtual string seasonId {get;set;}
	public virtual string eventId {get;set;}
	public virtual string levelScore {get;set;}
	public virtual ReplayData replayData {get;set;}
	public virtual ReplayData challengeReplayData {get;set;}
	public virtual ChallengerGame challengerGame {get;set;}
	public virtual ChallengedGame challengedGame {get;set;}
	public virtual ChallengeResult challengeResult {get;set;}

	/// <summary>
	/// Needs challengerGame to be set, which only the challenger constructors do. The target score
	/// becomes Custom.GetMaxScore of the mission type, the current target and the new score, and
	/// the stored replay is replaced.
	/// </summary>
	public void SetChallengerScore(long _score, ReplayData _replayData){
		challengerGame.mission.targetScore = Custom.GetMaxScore(challengerGame.mission.missionType, challengerGame.mission.targetScore, _score);
		if(challengerGame.mission.missionType.Equals(MissionType.TimeTrial)){
			// Time trials also keep a display value divided by 1000, so a target of 65432 shows as
			// 65.432.
			challengerGame.mission.visualTargetScore = (float)challengerGame.mission.targetScore / 1000;		
		}
		replayData = _replayData;
		Prime31.Utils.logObject(challengerGame);		
	}
}

[Serializable]
public class Career : Mode{
	public Career(CareerEvent _careerEvent) : base(_careerEvent){}
}

[Serializable]
public class Special : Mode{

}
[Serializable]
public class Online : Mode{

}

[Serializable]
public class Demo : Mode{
	public Demo(LevelValues lv, Mission[] ms) : base(lv, ms){}
}

[Serializable]
public class Replay : Mode{
	public Replay(ReplayData _replayData) : base(_replayData){}
	public Replay(ChallengerGame _challengerGame, ReplayData _replayData) : base(_challengerGame, _replayData){}
}
