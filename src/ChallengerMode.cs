using System;

/// <summary>
/// Mode of a challenge the player records for friends.
/// </summary>
[Serializable]
public class ChallengerMode : Mode{
	public ChallengerMode(){}
	public ChallengerMode(ChallengerGame _challengerGame) : base(_challengerGame){}
}
