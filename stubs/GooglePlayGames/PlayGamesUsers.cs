// Stand-in for the Google Play Games plug-in's user, score and achievement classes (PlayGamesLocalUser,
// PlayGamesScore, PlayGamesAchievement and the achievement description).
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	/// <summary>The one local player: id "local-player" (a test may sign in another account by setting PlayerId), name
	/// "Local Player", email "local.player@example.com".</summary>
	public class PlayGamesLocalUser : ILocalUser
	{
		public static string PlayerId = "local-player";
		public const string PlayerName = "Local Player";
		public const string PlayerEmail = "local.player@example.com";

		bool signedIn;
		bool emailGranted;
		Texture2D avatar;

		internal PlayGamesLocalUser()
		{
		}

		/// <summary>Empty while signed out, as in the plug-in.</summary>
		public string id { get { return signedIn ? PlayerId : string.Empty; } }
		public string userName { get { return signedIn ? PlayerName : string.Empty; } }
		/// <summary>Null unless signed in with a configuration that requested the email.</summary>
		public string email { get { return signedIn && emailGranted ? PlayerEmail : null; } }
		public bool authenticated { get { return signedIn; } }
		/// <summary>The local player has no friends on the service.</summary>
		public IUserProfile[] friends { get { return new IUserProfile[0]; } }

		/// <summary>A plain avatar texture while signed in, null while signed out.</summary>
		public Texture2D image
		{
			get
			{
				if (!signedIn)
					return null;
				if (avatar == null)
					avatar = new Texture2D(96, 96, TextureFormat.RGBA32, false);
				return avatar;
			}
		}

		public void LoadFriends(Action<bool> callback)
		{
			bool ok = signedIn;
			if (callback != null)
				PlayGamesCallbacks.NextFrame(() => callback(ok));
		}

		internal void SignIn(bool withEmail)
		{
			signedIn = true;
			emailGranted = withEmail;
		}

		internal void SignOut()
		{
			signedIn = false;
			emailGranted = false;
		}
	}

	public class PlayGamesScore : IScore
	{
		internal PlayGamesScore(string userID, long value, DateTime date, int rank)
		{
			this.userID = userID;
			this.value = value;
			this.date = date;
			this.rank = rank;
		}

		public string userID { get; private set; }
		public long value { get; private set; }
		public DateTime date { get; private set; }
		public int rank { get; private set; }
		public string formattedValue { get { return value.ToString(System.Globalization.CultureInfo.InvariantCulture); } }
	}

	public class PlayGamesAchievement : IAchievement
	{
		internal PlayGamesAchievement(string id)
		{
			this.id = id;
		}

		public string id { get; private set; }
		public double percentCompleted { get; private set; }
		public bool completed { get { return percentCompleted >= 100.0; } }
		public DateTime lastReportedDate { get; private set; }

		internal void Report(double progress)
		{
			percentCompleted = Math.Max(percentCompleted, Math.Min(100.0, progress));
			lastReportedDate = DateTime.UtcNow;
		}

		internal PlayGamesAchievement Copy()
		{
			return (PlayGamesAchievement)MemberwiseClone();
		}
	}

	public class PlayGamesAchievementDescription : IAchievementDescription
	{
		internal PlayGamesAchievementDescription(string id, string title)
		{
			this.id = id;
			this.title = title;
		}

		public string id { get; private set; }
		public string title { get; private set; }
		public string achievedDescription { get { return string.Empty; } }
		public string unachievedDescription { get { return string.Empty; } }
	}
}
