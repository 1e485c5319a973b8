// Stand-in for the Google Play Games plug-in's PlayGamesPlatform: signs in one local player and keeps submitted
// scores and achievement progress in memory. The game's achievements and leaderboards (what the Play Console holds)
// are the non-empty achievement_*/leaderboard_* constants of the game's GPGSIds class, the ids the plug-in's setup
// generated. Every answer comes a frame later, as from the real service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;
		static PlayGamesClientConfiguration configuration = PlayGamesClientConfiguration.DefaultConfiguration;

		readonly PlayGamesClientConfiguration config;
		readonly PlayGamesLocalUser user;
		readonly Dictionary<string, List<PlayGamesScore>> submitted = new Dictionary<string, List<PlayGamesScore>>();
		readonly Dictionary<string, PlayGamesAchievement> progress = new Dictionary<string, PlayGamesAchievement>();
		Dictionary<string, string> achievementCatalogue;
		Dictionary<string, string> leaderboardCatalogue;

		PlayGamesPlatform(PlayGamesClientConfiguration config)
		{
			this.config = config;
			user = new PlayGamesLocalUser();
		}

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get { return instance ?? (instance = new PlayGamesPlatform(configuration)); }
		}

		/// <summary>Takes effect for the instance created next (as in the plug-in, an existing one keeps its own).</summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (instance != null)
				Debug.LogWarning("PlayGamesPlatform already initialized; the new configuration is ignored.");
			PlayGamesPlatform.configuration = configuration;
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		/// <summary>Test-only: forgets the instance, its sign-in, scores and achievement progress.</summary>
		public static void ResetStandIn()
		{
			instance = null;
			configuration = PlayGamesClientConfiguration.DefaultConfiguration;
		}

		public ILocalUser localUser { get { return user; } }

		public bool IsAuthenticated()
		{
			return user.authenticated;
		}

		public void Authenticate(Action<bool> callback, bool silent = false)
		{
			Log("Authenticate (silent: " + silent + ")");
			PlayGamesCallbacks.NextFrame(() =>
			{
				user.SignIn(config.IsRequestingEmail);
				if (callback != null)
					callback(true);
			});
		}

		public void SignOut()
		{
			Log("SignOut");
			user.SignOut();
		}

		/// <summary>The player's email, only when signed in with a configuration that called RequestEmail.</summary>
		public string GetUserEmail()
		{
			return user.email;
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Log("ReportScore " + score + " to " + board);
			bool ok = user.authenticated && Known(LeaderboardCatalogue(), board, "leaderboard");
			if (ok)
			{
				if (!submitted.TryGetValue(board, out List<PlayGamesScore> list))
					submitted[board] = list = new List<PlayGamesScore>();
				list.Add(new PlayGamesScore(user.id, score, DateTime.UtcNow, 0));
			}
			Answer(callback, ok);
		}

		/// <summary>
		/// Only the local player is on the boards: every submitted score is kept, and a load answers with the
		/// player's best (highest) score inside the time span, ranked 1. Friends add nobody.
		/// </summary>
		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
			LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			Log("LoadScores " + leaderboardId + " " + start + " " + rowCount + " " + collection + " " + timeSpan);
			LeaderboardScoreData data;
			if (!user.authenticated)
				data = new LeaderboardScoreData(ResponseStatus.NotAuthorized);
			else if (!Known(LeaderboardCatalogue(), leaderboardId, "leaderboard"))
				data = new LeaderboardScoreData(ResponseStatus.InternalError);
			else
			{
				data = new LeaderboardScoreData(ResponseStatus.Success);
				DateTime since = timeSpan == LeaderboardTimeSpan.Daily ? DateTime.UtcNow.AddDays(-1)
					: timeSpan == LeaderboardTimeSpan.Weekly ? DateTime.UtcNow.AddDays(-7) : DateTime.MinValue;
				PlayGamesScore best = null;
				if (submitted.TryGetValue(leaderboardId, out List<PlayGamesScore> list))
				{
					foreach (PlayGamesScore s in list)
					{
						if (s.date >= since && (best == null || s.value > best.value))
							best = s;
					}
				}
				if (best != null)
				{
					var ranked = new PlayGamesScore(best.userID, best.value, best.date, 1);
					data.PlayerScore = ranked;
					data.Scores = rowCount > 0 ? new IScore[] { ranked } : new IScore[0];
				}
			}
			if (callback != null)
				PlayGamesCallbacks.NextFrame(() => callback(data));
		}

		/// <summary>progress is a percentage: 100 or more unlocks; progress never goes down.</summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Log("ReportProgress " + achievementID + " " + progress);
			bool ok = user.authenticated && Known(AchievementCatalogue(), achievementID, "achievement");
			if (ok)
				Achievement(achievementID).Report(progress);
			Answer(callback, ok);
		}

		/// <summary>Every achievement of the game with the player's progress; empty when not signed in.</summary>
		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			Log("LoadAchievements");
			IAchievement[] list = user.authenticated
				? AchievementCatalogue().Keys.Select(id => (IAchievement)Achievement(id).Copy()).ToArray()
				: new IAchievement[0];
			if (callback != null)
				PlayGamesCallbacks.NextFrame(() => callback(list));
		}

		/// <summary>Title from the GPGSIds constant name; the stand-in has no descriptions, images or points.</summary>
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			Log("LoadAchievementDescriptions");
			IAchievementDescription[] list = user.authenticated
				? AchievementCatalogue().Select(kv => (IAchievementDescription)new PlayGamesAchievementDescription(kv.Key, kv.Value)).ToArray()
				: new IAchievementDescription[0];
			if (callback != null)
				PlayGamesCallbacks.NextFrame(() => callback(list));
		}

		/// <summary>Profiles of the ids that are known: only the local player is.</summary>
		public void LoadUsers(string[] userIds, Action<IUserProfile[]> callback)
		{
			Log("LoadUsers " + string.Join(",", userIds ?? new string[0]));
			IUserProfile[] found = user.authenticated && userIds != null
				? userIds.Where(id => id == user.id).Select(id => (IUserProfile)user).ToArray()
				: new IUserProfile[0];
			if (callback != null)
				PlayGamesCallbacks.NextFrame(() => callback(found));
		}

		public void ShowLeaderboardUI(string leaderboardId = null)
		{
			Debug.Log("Google Play Games (stand-in): leaderboard UI for " + (leaderboardId ?? "all boards") + " (not shown).");
		}

		PlayGamesAchievement Achievement(string id)
		{
			if (!progress.TryGetValue(id, out PlayGamesAchievement a))
				progress[id] = a = new PlayGamesAchievement(id);
			return a;
		}

		static void Answer(Action<bool> callback, bool ok)
		{
			if (callback != null)
				PlayGamesCallbacks.NextFrame(() => callback(ok));
		}

		static bool Known(Dictionary<string, string> catalogue, string id, string kind)
		{
			if (id != null && catalogue.ContainsKey(id))
				return true;
			Debug.LogWarning("Google Play Games (stand-in): unknown " + kind + " id '" + id + "'.");
			return false;
		}

		static void Log(string message)
		{
			if (DebugLogEnabled)
				Debug.Log("Google Play Games (stand-in): " + message);
		}

		Dictionary<string, string> AchievementCatalogue()
		{
			// Not kept while empty: the game's assembly may not be loaded yet.
			if (achievementCatalogue == null || achievementCatalogue.Count == 0)
				achievementCatalogue = Catalogue("achievement_");
			return achievementCatalogue;
		}

		Dictionary<string, string> LeaderboardCatalogue()
		{
			if (leaderboardCatalogue == null || leaderboardCatalogue.Count == 0)
				leaderboardCatalogue = Catalogue("leaderboard_");
			return leaderboardCatalogue;
		}

		/// <summary>id -> title ("achievement_first_cup" gives "First Cup") from the game's GPGSIds constants.</summary>
		static Dictionary<string, string> Catalogue(string prefix)
		{
			var catalogue = new Dictionary<string, string>();
			Type ids = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("GPGSIds", false)).FirstOrDefault(t => t != null);
			if (ids == null)
				return catalogue;
			foreach (FieldInfo f in ids.GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if (!f.IsLiteral || f.FieldType != typeof(string) || !f.Name.StartsWith(prefix, StringComparison.Ordinal))
					continue;
				string id = (string)f.GetRawConstantValue();
				if (!string.IsNullOrEmpty(id) && !catalogue.ContainsKey(id))
					catalogue.Add(id, CultureInfo.InvariantCulture.TextInfo.ToTitleCase(f.Name.Substring(prefix.Length).Replace('_', ' ')));
			}
			return catalogue;
		}
	}
}
