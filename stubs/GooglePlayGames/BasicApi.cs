// Stand-in for the Google Play Games plug-in's GooglePlayGames.BasicApi namespace: client configuration, leaderboard
// request enums and the leaderboard answer.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardStart { TopScores = 1, PlayerCentered = 2 }

	public enum LeaderboardCollection { Public = 1, Social = 2 }

	public enum LeaderboardTimeSpan { Daily = 1, Weekly = 2, AllTime = 3 }

	public enum ResponseStatus
	{
		Success = 1, SuccessWithStale = 2, InternalError = -2, NotAuthorized = -3
	}

	public struct PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

		public bool IsRequestingEmail { get; private set; }

		/// <summary>
		/// This stub's Builder offers only RequestEmail, while the plug-in's Builder also has other
		/// options such as EnableSavedGames and RequestIdToken.
		/// </summary>
		public class Builder
		{
			bool requestEmail;

			public Builder RequestEmail()
			{
				requestEmail = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration { IsRequestingEmail = requestEmail };
			}
		}
	}

	public class LeaderboardScoreData
	{
		internal LeaderboardScoreData(ResponseStatus status)
		{
			Status = status;
			Scores = new IScore[0];
		}

		public ResponseStatus Status { get; private set; }
		public bool Valid { get { return Status == ResponseStatus.Success || Status == ResponseStatus.SuccessWithStale; } }
		public IScore[] Scores { get; internal set; }
		public IScore PlayerScore { get; internal set; }
	}
}
