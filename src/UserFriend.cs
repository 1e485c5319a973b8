using System;
using System.Collections.Generic;

/// <summary>
/// A friend as the server sends it ("friends", "friend", ChallengedGame.friend), saved under the
/// Easy Save key "Arkadaslar". token is the friend code, mediaId the game services player id used
/// for the photo, source the name of a SocialMediaName, and deleted is 1 for a removed friend.
/// </summary>
[Serializable]
public class UserFriend
{
	public long clientId;
	public string displayName;
	public string token;
	public string mediaId;
	public string source;
	public string currentVehicleId;
	public int deleted;
	public int won;
	public int lose;
	public List<UserHiScore> hiscores = new List<UserHiScore>();

	public UserFriend()
	{
	}
}
