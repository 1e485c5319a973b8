// Stand-in for Unity's social interfaces (namespace UnityEngine.SocialPlatforms) that the Google Play Games plug-in
// implements: the user, score and achievement views its callbacks hand out.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void LoadFriends(Action<bool> callback);
		IUserProfile[] friends { get; }
	}

	public interface IScore
	{
		long value { get; }
		string formattedValue { get; }
		string userID { get; }
		int rank { get; }
	}

	public interface IAchievement
	{
		string id { get; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}

	public interface IAchievementDescription
	{
		string id { get; }
		string title { get; }
		string achievedDescription { get; }
		string unachievedDescription { get; }
	}
}
