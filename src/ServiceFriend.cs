using System;

/// <summary>
/// A friend of the signed-in player on the game service, kept by service player id in
/// GSObject.serviceFriends.
/// </summary>
[Serializable]
public class ServiceFriend
{
	public string playerId;
	public string displayName;

	public ServiceFriend()
	{
	}
}
