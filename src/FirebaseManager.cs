using UnityEngine;
using Firebase.Analytics;
// The achievement enum Parameter of the game hides Firebase's Parameter class.
using AnalyticsParameter = Firebase.Analytics.Parameter;

/// <summary>
/// Boot-scene analytics service: each thing the game reports (menu screens, garage purchases,
/// race results, revives) is logged as one Firebase Analytics event with its details.
/// </summary>
public class FirebaseManager : MonoBehaviour
{
	public static FirebaseManager Instance;

	void Awake()
	{
		// A second copy from a reloaded boot scene destroys itself so Instance stays the first one.
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// ############################################ MENU ##############################################

	/// <summary>
	/// A menu window was opened; its title key names the screen.
	/// </summary>
	public void LogScreen(string screenName)
	{
		FirebaseAnalytics.LogEvent("screen_view",
			new AnalyticsParameter("screen_name", screenName ?? string.Empty));
	}

	// ########################################### GARAGE #############################################

	public void VehicleUnlocked(string vehicleId, int price)
	{
		FirebaseAnalytics.LogEvent("vehicle_unlocked",
			new AnalyticsParameter("vehicle_id", vehicleId),
			new AnalyticsParameter("price", price));
	}

	public void VehicleUpgraded(string vehicleId, int level, int price)
	{
		FirebaseAnalytics.LogEvent("vehicle_upgraded",
			new AnalyticsParameter("vehicle_id", vehicleId),
			new AnalyticsParameter("level", level),
			new AnalyticsParameter("price", price));
	}

	public void VehiclePainted(string vehicleId, VehiclePaintStyle style, int price)
	{
		FirebaseAnalytics.LogEvent("vehicle_painted",
			new AnalyticsParameter("vehicle_id", vehicleId),
			new AnalyticsParameter("style", style.ToString()),
			new AnalyticsParameter("price", price));
	}

	// ############################################ RACE ##############################################

	public void RoundFinished(string mode, string trackName, string vehicleId, int rounds, long distanceScore, int vehicleLevel, long points)
	{
		FirebaseAnalytics.LogEvent("round_finished",
			new AnalyticsParameter("mode", mode),
			new AnalyticsParameter("track", trackName),
			new AnalyticsParameter("vehicle_id", vehicleId),
			new AnalyticsParameter("rounds", rounds),
			new AnalyticsParameter("distance", distanceScore),
			new AnalyticsParameter("vehicle_level", vehicleLevel),
			new AnalyticsParameter("points", points));
	}

	public void BonusRoundFinished(string mode, string trackName, string vehicleId, int bonusRounds, long bonusScore, int vehicleLevel, long points)
	{
		FirebaseAnalytics.LogEvent("bonus_round_finished",
			new AnalyticsParameter("mode", mode),
			new AnalyticsParameter("track", trackName),
			new AnalyticsParameter("vehicle_id", vehicleId),
			new AnalyticsParameter("bonus_rounds", bonusRounds),
			new AnalyticsParameter("bonus_score", bonusScore),
			new AnalyticsParameter("vehicle_level", vehicleLevel),
			new AnalyticsParameter("points", points));
	}

	public void GameOver(string mode, string trackName, string vehicleId, int rounds, long distanceScore, int vehicleLevel, long money)
	{
		FirebaseAnalytics.LogEvent("game_over",
			new AnalyticsParameter("mode", mode),
			new AnalyticsParameter("track", trackName),
			new AnalyticsParameter("vehicle_id", vehicleId),
			new AnalyticsParameter("rounds", rounds),
			new AnalyticsParameter("distance", distanceScore),
			new AnalyticsParameter("vehicle_level", vehicleLevel),
			new AnalyticsParameter("money", money));
	}

	/// <summary>
	/// The player paid to go on after the time ran out.
	/// </summary>
	public void Revive(string mode, string trackName, string vehicleId, int vehicleLevel, int price, int round)
	{
		FirebaseAnalytics.LogEvent("revive",
			new AnalyticsParameter("mode", mode),
			new AnalyticsParameter("track", trackName),
			new AnalyticsParameter("vehicle_id", vehicleId),
			new AnalyticsParameter("vehicle_level", vehicleLevel),
			new AnalyticsParameter("price", price),
			new AnalyticsParameter("round", round));
	}
}
