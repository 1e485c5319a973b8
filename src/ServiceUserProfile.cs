using System;

/// <summary>
/// The signed-in game services player, posted to the server as "service_profile" at login.
/// friendIds are the service player ids of the player's friends.
/// </summary>
[Serializable]
public class ServiceUserProfile
{
	public string playerId;
	public string displayName;
	public string username;
	public string email;
	public string[] friendIds;

	public ServiceUserProfile()
	{
	}
}
