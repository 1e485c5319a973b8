/*
 * Abstract base for a game-services backend: subclasses implement login, achievements, friends,
 * photos and leaderboard calls, while this class holds the shared public state they fill in.
 * Scores are cached per leaderboard identifier in allScores and friendScores, and the Add methods
 * are the shown path by which entries enter those caches, dropping duplicates by player ID.
 * GetLeaderboardCurrentUsers then copies the list for currentLeaderboardId, choosing the friends
 * cache or the everyone cache by getOnlyFriends. The boolean flags and identifiers are plain
 * public fields that this class never sets itself.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;
using UnityEngine;

public abstract class GSObject
{
    public bool isLoginCallFinished;

    public bool isScoresCallFinished;
    public bool isAchievementsCallFinished;
    public bool isFriendsCallFinished;

    public bool isAuthenticating = false;
    public bool isTryLoadingMail = false;

    public ServiceUserProfile profile;

    public string[] friendIds;

    public bool getOnlyFriends;

    public string currentLeaderboardId;

    public abstract bool isLoginFinished { get; }
    public abstract void Init();
    public abstract void OnLoggedIn();
    public abstract void AttachListeners();
    public abstract void DetachListeners();

    public abstract Texture2D profilePhoto { get; }

    public abstract bool IsUserLoggedIn();
    public abstract void Login();
    public abstract void LoginAndShowLeaderboard(string leaderboardId);
    public abstract void Logout();

    public abstract void AbortLogin();
    public abstract void TryGetEmail();
    public abstract void ShowCustomMsg(string title, string message, float duration);
    public abstract void ShowLeaderboardUI(string leaderboardId);

    public abstract void GetLocalUserPhoto();
    public abstract void GetFriends();
    public abstract void LoadFriendPhoto(string userId, UITexture uiTexture);

    public Dictionary<string, ServiceFriend> serviceFriends = new Dictionary<string, ServiceFriend>();
    public bool shouldGetFriends = true;

    public abstract void CompleteAchievement(string identifier, bool showBanner);
    public abstract void GetPlayerAchievements();
    public abstract void GetAchievementsMetadata();
    public abstract void ResetPlayerAchievements();

    public List<string> completedAchievements = new List<string>();
    public Dictionary<string, Achievement> allAchievements = new Dictionary<string, Achievement>();
    public bool shouldSyncServices = true;
   
    public abstract void GetPlayerScore(string _leaderboardId);
    public abstract void SubmitScore(long _score, string _leaderboardId, bool getPlayerScore = true);
    public abstract void RetrieveScores(string leaderboardId, bool friendsOnly);
    public Dictionary<string, long> playerLeaderScores = new Dictionary<string, long>();

    public Dictionary<string, List<LeaderboardUser>> myScores = new Dictionary<string, List<LeaderboardUser>>();
    public Dictionary<string, List<LeaderboardUser>> friendScores = new Dictionary<string, List<LeaderboardUser>>();
    public Dictionary<string, List<LeaderboardUser>> allScores = new Dictionary<string, List<LeaderboardUser>>();

    public List<LeaderboardUser> currentLeaderboardUsers = new List<LeaderboardUser>();

    /// <summary>
    /// Rebuilds currentLeaderboardUsers as a new list holding the cached entries, so callers can
    /// add or remove items without changing the cache; with an empty ID or no cached entry the
    /// result is an empty list, never null.
    /// </summary>
    public void GetLeaderboardUsers()
    {
        currentLeaderboardUsers = new List<LeaderboardUser>();
        // getOnlyFriends chooses the source cache, so both it and currentLeaderboardId must be set
        // before calling.
        if (!getOnlyFriends)
        {
            if (!string.IsNullOrEmpty(currentLeaderboardId) && this.allScores != null)
            {
                if (this.allScores.ContainsKey(currentLeaderboardId))
                {
                    currentLeaderboardUsers = new List<LeaderboardUser>(allScores[currentLeaderboardId]);
                }
            }
        } else
        {
            if (!string.IsNullOrEmpty(currentLeaderboardId) && this.friendScores != null)
            {
                if (this.friendScores.ContainsKey(currentLeaderboardId))
                {
                    currentLeaderboardUsers = new List<LeaderboardUser>(friendScores[currentLeaderboardId]);
                }
            }
        }
    }

    public List<LeaderboardUser> GetLeaderboardCurrentUsers()
    {
        this.GetLeaderboardUsers();
        return currentLeaderboardUsers;
    }

    /// <summary>
    /// The first user for a leaderboard creates its list; later users are added only if neither the
    /// same instance nor any entry with the same playerId is present, e.g. adding A, B, then A
    /// again leaves two entries.
    /// </summary>
    public void AddToLeaderboardFriends(LeaderboardUser u)
    {
        if (!friendScores.ContainsKey(u.leaderboardId))
        {
            friendScores.Add(u.leaderboardId, new List<LeaderboardUser>() { u });
        } else
        {
            List<LeaderboardUser> users = friendScores[u.leaderboardId];
            if (!users.Contains(u) && !users.Exists(us => us.playerId == u.playerId))
            {
                users.Add(u);
            }
        }
    }

    /// <summary>
    /// Deduplicates only by playerId, so a later entry for a player already cached is ignored
    /// rather than replacing the stored score.
    /// </summary>
    public void AddToAllScores(LeaderboardUser u)
    {
        if (!allScores.ContainsKey(u.leaderboardId))
        {
            allScores.Add(u.leaderboardId, new List<LeaderboardUser>() { u });
        } else
        {
            List<LeaderboardUser> users = allScores[u.leaderboardId];
            if (!users.Exists(us => us.playerId == u.playerId))
            {
                users.Add(u);
            }
        }
    }
}
