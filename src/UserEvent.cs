using System;
using System.Collections.Generic;

/// <summary>
/// A played career event with the indices of its completed missions, saved per season under the
/// Easy Save key "Etkinlikler".
/// </summary>
[Serializable]
public class UserEvent
{
	public string eventId;
	public List<int> missions = new List<int>();

	public UserEvent()
	{
	}

	public UserEvent(string _eventId, List<int> _missions)
	{
		eventId = _eventId;
		missions = _missions;
	}

	public int completedMissionsCount
	{
		get
		{
			return missions == null ? 0 : missions.Count;
		}
	}
}
