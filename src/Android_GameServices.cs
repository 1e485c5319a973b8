using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Game services over Google Play Games. The plug-in answers every call in a later frame: a call
/// flag (isLoginCallFinished, isFriendsCallFinished, isScoresCallFinished,
/// isAchievementsCallFinished) is false while its answer is pending, and isLoginFinished turns true
/// only when the sign-in and every load it started (friends, the player's scores, achievements)
/// have been answered, so the poller in UserBase sees all of it at once.
/// </summary>
public class Android_GameServices : GSObject
{
	// Rows asked for when a leaderboard is shown (one page of the service).
	private const int leaderboardRows = 25;

	private Texture2D photo;

	// While detached, answers only settle the call flags: their data is dropped and no event is
	// raised, because the game object that owns this backend is disabled or gone.
	private bool listening;

	// Raised by AbortLogin and Logout, so the answer of a sign-in started before them is dropped.
	private int loginAttempt;

	// Several score or achievement loads can be pending together; the flags turn true with the last.
	private int scoreCalls;
	private int achievementCalls;

	// Set by LoginAndShowLeaderboard, shown once the sign-in succeeds.
	private string leaderboardToShow;

	private PlayGamesPlatform platform
	{
		get { return PlayGamesPlatform.Instance; }
	}

	public override bool isLoginFinished
	{
		get
		{
			return isLoginCallFinished && !isAuthenticating && isFriendsCallFinished && isScoresCallFinished && isAchievementsCallFinished;
		}
	}

	public override Texture2D profilePhoto
	{
		get { return photo; }
	}

	/// <summary>
	/// The email is requested with the sign-in, so TryGetEmail can read it later.
	/// </summary>
	public override void Init()
	{
		PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().RequestEmail().Build());
		PlayGamesPlatform.Activate();

		isLoginCallFinished = false;
		isAuthenticating = false;
		isFriendsCallFinished = true;
		isScoresCallFinished = true;
		isAchievementsCallFinished = true;
		Custom.DebugLog("GAME SERVICES: Init()", Custom.DebugType.GameServices);
	}

	public override void AttachListeners()
	{
		listening = true;
	}

	public override void DetachListeners()
	{
		listening = false;
	}

	public override bool IsUserLoggedIn()
	{
		return profile != null && platform.IsAuthenticated();
	}

	/// <summary>
	/// Only one sign-in runs at a time; a call while one is pending is ignored.
	/// </summary>
	public override void Login()
	{
		if (isAuthenticating)
		{
			Custom.DebugLog("GAME SERVICES: Login() ignored, a login is in progress", Custom.DebugType.GameServices);
			return;
		}
		Custom.DebugLog("GAME SERVICES: Login()", Custom.DebugType.GameServices);
		isAuthenticating = true;
		isLoginCallFinished = false;
		int attempt = ++loginAttempt;
		platform.Authenticate(success => OnAuthenticated(attempt, success), false);
	}

	private void OnAuthenticated(int attempt, bool success)
	{
		if (attempt != loginAttempt)
		{
			// The login was aborted or logged out while waiting: a late sign-in is undone, so the
			// service and the game agree that nobody is signed in.
			Custom.DebugLog("GAME SERVICES: late login answer dropped", Custom.DebugType.GameServices);
			if (success)
			{
				platform.SignOut();
			}
			return;
		}
		isAuthenticating = false;
		isLoginCallFinished = true;
		if (!IsListening("login"))
		{
			return;
		}
		if (!success || !platform.IsAuthenticated())
		{
			Custom.DebugLog("GAME SERVICES: login failed", Custom.DebugType.GameServices);
			profile = null;
			leaderboardToShow = null;
			return;
		}
		OnLoggedIn();

		if (!string.IsNullOrEmpty(leaderboardToShow))
		{
			string leaderboardId = leaderboardToShow;
			leaderboardToShow = null;
			ShowLeaderboardUI(leaderboardId);
		}
	}

	/// <summary>
	/// Runs after a fresh sign-in, and from SocialManager when the player is already signed in:
	/// refreshes the profile and photo, then loads what shouldGetFriends and shouldSyncServices
	/// ask for. The achievement list is loaded once per sign-in.
	/// </summary>
	public override void OnLoggedIn()
	{
		if (!platform.IsAuthenticated())
		{
			Custom.DebugLog("GAME SERVICES: OnLoggedIn() without a signed-in player", Custom.DebugType.GameServices);
			return;
		}
		ILocalUser user = platform.localUser;
		if (profile == null || profile.playerId != user.id)
		{
			profile = new ServiceUserProfile();
			profile.playerId = user.id;
		}
		profile.displayName = user.userName;
		profile.username = user.userName;
		profile.email = platform.GetUserEmail();
		if (friendIds != null)
		{
			profile.friendIds = friendIds;
		}
		Custom.DebugLog("GAME SERVICES: logged in as " + profile.playerId + " " + profile.displayName, Custom.DebugType.GameServices);

		GetLocalUserPhoto();
		if (shouldGetFriends)
		{
			GetFriends();
		}
		if (allAchievements.Count == 0)
		{
			GetAchievementsMetadata();
		}
		if (shouldSyncServices)
		{
			GetPlayerAchievements();
			if (GameManager.Instance != null)
			{
				foreach (Leaderboard leaderboard in GameManager.Instance.leaderboards)
				{
					if (!string.IsNullOrEmpty(leaderboard.leaderboardId))
					{
						GetPlayerScore(leaderboard.leaderboardId);
					}
				}
			}
		}
	}

	/// <summary>
	/// Signs in first when needed; the board is shown once the sign-in succeeds.
	/// </summary>
	public override void LoginAndShowLeaderboard(string leaderboardId)
	{
		if (IsUserLoggedIn())
		{
			ShowLeaderboardUI(leaderboardId);
			return;
		}
		leaderboardToShow = leaderboardId;
		Login();
	}

	/// <summary>
	/// Signs out and forgets the player and everything loaded for them.
	/// </summary>
	public override void Logout()
	{
		Custom.DebugLog("GAME SERVICES: Logout()", Custom.DebugType.GameServices);
		loginAttempt++;
		platform.SignOut();

		isAuthenticating = false;
		isLoginCallFinished = false;
		leaderboardToShow = null;
		profile = null;
		photo = null;
		friendIds = null;
		serviceFriends.Clear();
		completedAchievements.Clear();
		allAchievements.Clear();
		playerLeaderScores.Clear();
		myScores.Clear();
		friendScores.Clear();
		allScores.Clear();
		currentLeaderboardUsers = new List<LeaderboardUser>();
	}

	/// <summary>
	/// Stops waiting: a pending sign-in is dropped (and undone when its answer comes), and loads
	/// still pending no longer hold the flags; their data is still kept when it arrives.
	/// </summary>
	public override void AbortLogin()
	{
		Custom.DebugLog("GAME SERVICES: AbortLogin()", Custom.DebugType.GameServices);
		if (isAuthenticating)
		{
			loginAttempt++;
			isAuthenticating = false;
			leaderboardToShow = null;
		}
		isLoginCallFinished = true;
		scoreCalls = 0;
		achievementCalls = 0;
		isFriendsCallFinished = true;
		isScoresCallFinished = true;
		isAchievementsCallFinished = true;
	}

	/// <summary>
	/// The email comes only with a sign-in that requested it; without one profile.email is kept.
	/// </summary>
	public override void TryGetEmail()
	{
		isTryLoadingMail = true;
		string email = IsUserLoggedIn() ? platform.GetUserEmail() : null;
		if (profile != null && !string.IsNullOrEmpty(email))
		{
			profile.email = email;
		}
		Custom.DebugLog("GAME SERVICES: email " + (string.IsNullOrEmpty(email) ? "not available" : email), Custom.DebugType.GameServices);
		isTryLoadingMail = false;
	}

	public override void ShowCustomMsg(string title, string message, float duration)
	{
		Custom.DebugLog("GAME SERVICES MSG: " + title + ": " + message + " (" + duration + " s)", Custom.DebugType.GameServices);
	}

	public override void ShowLeaderboardUI(string leaderboardId)
	{
		if (!IsUserLoggedIn())
		{
			Custom.DebugLog("GAME SERVICES: ShowLeaderboardUI(" + leaderboardId + ") not signed in", Custom.DebugType.GameServices);
			return;
		}
		Custom.DebugLog("GAME SERVICES: ShowLeaderboardUI(" + leaderboardId + ")", Custom.DebugType.GameServices);
		platform.ShowLeaderboardUI(leaderboardId);
	}

	/// <summary>
	/// The player's avatar as the service gives it; null while signed out.
	/// </summary>
	public override void GetLocalUserPhoto()
	{
		photo = IsUserLoggedIn() ? platform.localUser.image : null;
	}

	/// <summary>
	/// Rebuilds friendIds, serviceFriends and profile.friendIds from the service's friend list.
	/// </summary>
	public override void GetFriends()
	{
		if (!IsUserLoggedIn())
		{
			Custom.DebugLog("GAME SERVICES: GetFriends() not signed in", Custom.DebugType.GameServices);
			isFriendsCallFinished = true;
			return;
		}
		isFriendsCallFinished = false;
		platform.localUser.LoadFriends(success =>
		{
			isFriendsCallFinished = true;
			if (!IsListening("friends"))
			{
				return;
			}
			if (!success)
			{
				Custom.DebugLog("GAME SERVICES: friends could not be loaded", Custom.DebugType.GameServices);
				return;
			}
			IUserProfile[] friends = platform.localUser.friends;
			friendIds = new string[friends.Length];
			serviceFriends.Clear();
			for (int i = 0; i < friends.Length; i++)
			{
				friendIds[i] = friends[i].id;
				ServiceFriend friend = new ServiceFriend();
				friend.playerId = friends[i].id;
				friend.displayName = friends[i].userName;
				serviceFriends[friend.playerId] = friend;
			}
			if (profile != null)
			{
				profile.friendIds = friendIds;
			}
			Custom.DebugLog("GAME SERVICES: friends loaded: " + friendIds.Length, Custom.DebugType.GameServices);
		});
	}

	/// <summary>
	/// The texture is left as it is when the service does not know the player or has no image.
	/// </summary>
	public override void LoadFriendPhoto(string userId, UITexture uiTexture)
	{
		if (string.IsNullOrEmpty(userId) || uiTexture == null || !IsUserLoggedIn())
		{
			return;
		}
		platform.LoadUsers(new string[] { userId }, users =>
		{
			if (!IsListening("friend photo") || uiTexture == null)
			{
				return;
			}
			foreach (IUserProfile user in users)
			{
				if (user.id == userId && user.image != null)
				{
					uiTexture.mainTexture = user.image;
					return;
				}
			}
			Custom.DebugLog("GAME SERVICES: no photo for " + userId, Custom.DebugType.GameServices);
		});
	}

	/// <summary>
	/// Unlocks on the service (100 percent). With showBanner the game's banner shows the
	/// achievement once the service has taken it.
	/// </summary>
	public override void CompleteAchievement(string identifier, bool showBanner)
	{
		if (string.IsNullOrEmpty(identifier) || !IsUserLoggedIn())
		{
			Custom.DebugLog("GAME SERVICES: CompleteAchievement(" + identifier + ") not signed in", Custom.DebugType.GameServices);
			return;
		}
		platform.ReportProgress(identifier, 100.0, success =>
		{
			if (!IsListening("complete achievement"))
			{
				return;
			}
			Custom.DebugLog("GAME SERVICES: CompleteAchievement(" + identifier + ") " + success, Custom.DebugType.GameServices);
			if (!success)
			{
				return;
			}
			if (!completedAchievements.Contains(identifier))
			{
				completedAchievements.Add(identifier);
			}
			if (allAchievements.ContainsKey(identifier))
			{
				allAchievements[identifier].completed = true;
			}
			if (showBanner)
			{
				ShowAchievementBanner(identifier);
			}
		});
	}

	private void ShowAchievementBanner(string identifier)
	{
		Achievement achievement = GameManager.Instance != null ? GameManager.Instance.FindAchievement(identifier) : null;
		if (achievement == null)
		{
			return;
		}
		if (TopMsgUI.Instance != null)
		{
			TopMsgUI.Instance.UnlockAchievement(achievement);
		}
		if (Delegates.OnAchievementCompleted != null)
		{
			Delegates.OnAchievementCompleted(achievement);
		}
	}

	/// <summary>
	/// Fills completedAchievements with the ids the player has unlocked on the service and
	/// updates the completed flags in allAchievements.
	/// </summary>
	public override void GetPlayerAchievements()
	{
		if (!IsUserLoggedIn())
		{
			Custom.DebugLog("GAME SERVICES: GetPlayerAchievements() not signed in", Custom.DebugType.GameServices);
			return;
		}
		AchievementsCall(true);
		platform.LoadAchievements(list =>
		{
			AchievementsCall(false);
			if (!IsListening("player achievements"))
			{
				return;
			}
			completedAchievements = new List<string>();
			foreach (IAchievement item in list)
			{
				if (item.completed)
				{
					completedAchievements.Add(item.id);
				}
				if (allAchievements.ContainsKey(item.id))
				{
					allAchievements[item.id].lastReportedDate = item.lastReportedDate;
				}
			}
			foreach (KeyValuePair<string, Achievement> item in allAchievements)
			{
				item.Value.completed = completedAchievements.Contains(item.Key);
			}
			Custom.DebugLog("GAME SERVICES: completed achievements: " + completedAchievements.Count, Custom.DebugType.GameServices);
		});
	}

	/// <summary>
	/// Rebuilds allAchievements by service id. Each entry is a new Achievement: it takes the
	/// display fields of the game's own achievement with that id (the service's title and texts
	/// when the game has none) and is completed when completedAchievements holds it. The game's
	/// own objects are not changed.
	/// </summary>
	public override void GetAchievementsMetadata()
	{
		if (!IsUserLoggedIn())
		{
			Custom.DebugLog("GAME SERVICES: GetAchievementsMetadata() not signed in", Custom.DebugType.GameServices);
			return;
		}
		AchievementsCall(true);
		platform.LoadAchievementDescriptions(list =>
		{
			AchievementsCall(false);
			if (!IsListening("achievement metadata"))
			{
				return;
			}
			Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
			foreach (IAchievementDescription item in list)
			{
				Achievement achievement = new Achievement();
				Achievement gameAchievement = GameManager.Instance != null ? GameManager.Instance.FindAchievement(item.id) : null;
				if (gameAchievement != null)
				{
					achievement.Copy(gameAchievement);
				}
				else
				{
					achievement.title = item.title;
					achievement.description = item.achievedDescription;
					achievement.unachievedDescription = item.unachievedDescription;
				}
				achievement.androidId = item.id;
				achievement.achievementId = item.id;
				achievement.completed = completedAchievements.Contains(item.id);
				achievements[item.id] = achievement;
			}
			allAchievements = achievements;
			Custom.DebugLog("GAME SERVICES: achievements on the service: " + allAchievements.Count, Custom.DebugType.GameServices);
		});
	}

	/// <summary>
	/// The service keeps unlocked achievements (only its console can reset them), so only this
	/// backend's copy of the player's progress is cleared.
	/// </summary>
	public override void ResetPlayerAchievements()
	{
		Custom.DebugLog("GAME SERVICES: ResetPlayerAchievements()", Custom.DebugType.GameServices);
		completedAchievements.Clear();
		foreach (Achievement achievement in allAchievements.Values)
		{
			achievement.completed = false;
		}
	}

	/// <summary>
	/// Puts the player's all-time score on the board into playerLeaderScores, or removes the entry
	/// when the player has none there.
	/// </summary>
	public override void GetPlayerScore(string _leaderboardId)
	{
		if (string.IsNullOrEmpty(_leaderboardId) || !IsUserLoggedIn())
		{
			Custom.DebugLog("GAME SERVICES: GetPlayerScore(" + _leaderboardId + ") not signed in", Custom.DebugType.GameServices);
			return;
		}
		ScoresCall(true);
		platform.LoadScores(_leaderboardId, LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data =>
		{
			ScoresCall(false);
			if (!IsListening("player score"))
			{
				return;
			}
			if (data.Valid)
			{
				if (data.PlayerScore != null)
				{
					playerLeaderScores[_leaderboardId] = data.PlayerScore.value;
				}
				else
				{
					playerLeaderScores.Remove(_leaderboardId);
				}
			}
			Custom.DebugLog("GAME SERVICES: player score " + _leaderboardId + " " + data.Status + " " + (data.PlayerScore != null ? data.PlayerScore.formattedValue : "-"), Custom.DebugType.GameServices);
			if (Delegates.OnPlayerScoreLoaded != null)
			{
				Delegates.OnPlayerScoreLoaded(data.Valid);
			}
		});
	}

	/// <summary>
	/// After the service takes the score the cached rows of that board are dropped (the next view
	/// loads them again), and with getPlayerScore the player's score is read back.
	/// </summary>
	public override void SubmitScore(long _score, string _leaderboardId, bool getPlayerScore = true)
	{
		if (string.IsNullOrEmpty(_leaderboardId) || !IsUserLoggedIn())
		{
			Custom.DebugLog("GAME SERVICES: SubmitScore(" + _score + ", " + _leaderboardId + ") not signed in", Custom.DebugType.GameServices);
			return;
		}
		platform.ReportScore(_score, _leaderboardId, success =>
		{
			if (!IsListening("submit score"))
			{
				return;
			}
			Custom.DebugLog("GAME SERVICES: SubmitScore(" + _score + ", " + _leaderboardId + ") " + success, Custom.DebugType.GameServices);
			if (!success)
			{
				return;
			}
			allScores.Remove(_leaderboardId);
			friendScores.Remove(_leaderboardId);
			if (getPlayerScore)
			{
				GetPlayerScore(_leaderboardId);
			}
		});
	}

	/// <summary>
	/// Replaces the cached rows of the board (friendScores or allScores) with the service's top
	/// scores, the player's own row first, then raises Delegates.OnLeaderboardLoaded.
	/// </summary>
	public override void RetrieveScores(string leaderboardId, bool friendsOnly)
	{
		if (string.IsNullOrEmpty(leaderboardId) || !IsUserLoggedIn())
		{
			Custom.DebugLog("GAME SERVICES: RetrieveScores(" + leaderboardId + ") not signed in", Custom.DebugType.GameServices);
			if (Delegates.OnLeaderboardLoaded != null)
			{
				Delegates.OnLeaderboardLoaded(false);
			}
			return;
		}
		ScoresCall(true);
		LeaderboardCollection collection = friendsOnly ? LeaderboardCollection.Social : LeaderboardCollection.Public;
		platform.LoadScores(leaderboardId, LeaderboardStart.TopScores, leaderboardRows, collection, LeaderboardTimeSpan.AllTime, data =>
		{
			if (!data.Valid)
			{
				ScoresCall(false);
				if (IsListening("leaderboard"))
				{
					Custom.DebugLog("GAME SERVICES: leaderboard " + leaderboardId + " not loaded: " + data.Status, Custom.DebugType.GameServices);
					if (Delegates.OnLeaderboardLoaded != null)
					{
						Delegates.OnLeaderboardLoaded(false);
					}
				}
				return;
			}
			List<IScore> scores = new List<IScore>();
			if (data.PlayerScore != null)
			{
				scores.Add(data.PlayerScore);
			}
			scores.AddRange(data.Scores);
			List<string> userIds = new List<string>();
			foreach (IScore score in scores)
			{
				if (!userIds.Contains(score.userID))
				{
					userIds.Add(score.userID);
				}
			}
			// Scores carry only player ids; the names come from the service's profiles.
			platform.LoadUsers(userIds.ToArray(), users =>
			{
				ScoresCall(false);
				if (!IsListening("leaderboard"))
				{
					return;
				}
				if (friendsOnly)
				{
					friendScores.Remove(leaderboardId);
				}
				else
				{
					allScores.Remove(leaderboardId);
				}
				foreach (IScore score in scores)
				{
					LeaderboardUser user = new LeaderboardUser();
					user.leaderboardId = leaderboardId;
					user.playerId = score.userID;
					user.username = UserName(score.userID, users);
					user.score = score.formattedValue;
					user.rank = score.rank;
					if (friendsOnly)
					{
						AddToLeaderboardFriends(user);
					}
					else
					{
						AddToAllScores(user);
					}
				}
				if (data.PlayerScore != null)
				{
					playerLeaderScores[leaderboardId] = data.PlayerScore.value;
				}
				Custom.DebugLog("GAME SERVICES: leaderboard " + leaderboardId + " loaded, players: " + userIds.Count, Custom.DebugType.GameServices);
				if (Delegates.OnLeaderboardLoaded != null)
				{
					Delegates.OnLeaderboardLoaded(true);
				}
			});
		});
	}

	/// <summary>
	/// The service's name for the player, else the friend's or the signed-in player's name, else
	/// the id itself.
	/// </summary>
	private string UserName(string playerId, IUserProfile[] users)
	{
		foreach (IUserProfile user in users)
		{
			if (user.id == playerId && !string.IsNullOrEmpty(user.userName))
			{
				return user.userName;
			}
		}
		if (serviceFriends.ContainsKey(playerId))
		{
			return serviceFriends[playerId].displayName;
		}
		if (profile != null && playerId == profile.playerId)
		{
			return profile.displayName;
		}
		return playerId;
	}

	private void ScoresCall(bool started)
	{
		scoreCalls = started ? scoreCalls + 1 : Mathf.Max(0, scoreCalls - 1);
		isScoresCallFinished = scoreCalls == 0;
	}

	private void AchievementsCall(bool started)
	{
		achievementCalls = started ? achievementCalls + 1 : Mathf.Max(0, achievementCalls - 1);
		isAchievementsCallFinished = achievementCalls == 0;
	}

	private bool IsListening(string answer)
	{
		if (!listening)
		{
			Custom.DebugLog("GAME SERVICES: " + answer + " answer dropped, listeners detached", Custom.DebugType.GameServices);
		}
		return listening;
	}
}
