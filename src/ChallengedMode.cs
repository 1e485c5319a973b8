using System;

/// <summary>
/// Mode of a friend's challenge, raced against the challenger's replay.
/// </summary>
[Serializable]
public class ChallengedMode : Mode{
	public ChallengedMode(){}
	public ChallengedMode(ChallengedGame _challengedGame, ReplayData _repData, ChallengeResult _challengeResult) : base(_challengedGame, _repData, _challengeResult){}
}
