using System;

/// <summary>
/// The player's account, saved under the Easy Save key "Profil" and posted to the server as
/// "profile". A client_id of 0 means the device has no server account yet; last_sync and
/// last_friend_invite are UTC Unix seconds.
/// </summary>
[Serializable]
public class UserProfile
{
	public long client_id;
	public string token;
	public string device_id;
	public string display_name;
	public string gs_id;
	public string gs_name;
	public string gs_username;
	public string fb_id;
	public string country;
	public string gender;
	public int age;
	public long last_sync;
	public long last_friend_invite;

	public UserProfile()
	{
	}

	/// <summary>
	/// Starts a guest profile on this device: no server account, no service ids and never synced.
	/// </summary>
	public void Create(string _displayName, string _deviceId)
	{
		client_id = 0;
		token = string.Empty;
		device_id = _deviceId;
		display_name = _displayName;
		gs_id = string.Empty;
		gs_name = string.Empty;
		gs_username = string.Empty;
		fb_id = string.Empty;
		country = string.Empty;
		gender = string.Empty;
		age = 0;
		last_sync = 0;
		last_friend_invite = 0;
	}
}
