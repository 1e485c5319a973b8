using System;

/// <summary>
/// One best score of the player or of a friend, saved under the Easy Save key "Skorlar" and posted
/// as "hiscores". sceneName is empty for the track-free TotalScore and Overtake scores.
/// </summary>
[Serializable]
public class UserHiScore
{
	public string sceneName;
	public ScoreType scoreType;
	public long score;

	public UserHiScore()
	{
	}

	public UserHiScore(string _sceneName, ScoreType _scoreType, long _score)
	{
		sceneName = _sceneName;
		scoreType = _scoreType;
		score = _score;
	}
}
