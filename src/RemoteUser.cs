using System;
using System.Collections.Generic;

/// <summary>
/// The progress read from the server at the last sync, held in memory until a recover copies it
/// over the local data. Every part starts empty so a section the server does not send still
/// replaces the local one with a fresh account's value.
/// </summary>
[Serializable]
public class RemoteUser
{
	public UserFinance finance = new UserFinance();
	public VehicleInventory vehicleInventory = new VehicleInventory();
	public UserStatics statics = new UserStatics();
	public List<UserHiScore> userHiScores = new List<UserHiScore>();
	public List<string> userTracks = new List<string>();
	public Dictionary<string, List<UserEvent>> userEvents = new Dictionary<string, List<UserEvent>>();

	public RemoteUser()
	{
	}
}
