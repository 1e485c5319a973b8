using UnityEngine;

/// <summary>
/// Inspector settings of the GameManager prefab: the database assets, the start-up defaults of a
/// new player, the server settings, the sync throttles and the race scoring. First link of the
/// chain MonoBehaviour, GameSettings, GameBase, UserBase, GameManager.
/// </summary>
public class GameSettings : MonoBehaviour
{
	// ==================
	// DATABASES
	// ==================
	#region Databases

	public VehicleDB vehicleDB;
	public TrackDB trackDB;
	public ModeDB modeDB;
	public CareerDB careerDB;
	public AchievementsDB achievementsDB;
	public LeaderboardsDB leaderboardsDB;
	public MissionTypeDB missionTypeDB;

	/// <summary>
	/// Opponent cars of the races; the overtake list holds the ones handed out in turn by
	/// GameManager.GetOvertakeAI.
	/// </summary>
	public VehicleAIObj[] aiVehicles = new VehicleAIObj[0];
	public VehicleAIObj[] overtakeAiVehicles = new VehicleAIObj[0];

	/// <summary>
	/// Menu atlases searched by FindAtlasOfSprite for icons named in code (mission type, weather,
	/// store coins).
	/// </summary>
	public UIAtlas[] atlases = new UIAtlas[0];

	#endregion

	// ==================
	// NEW PLAYER
	// ==================
	#region New Player

	public int defaultMoney;
	public int defaultGold;
	/// <summary>
	/// vehicleId given to every new player and selected on the first launch.
	/// </summary>
	public string defaultVehicle;
	public UserOptions defaultOptions = new UserOptions ();

	#endregion

	// ==================
	// SERVER
	// ==================
	#region Server

	/// <summary>
	/// Shared key of the request and reply tokens (see ServerForm and ServerResponse).
	/// </summary>
	public string serverSignature;
	public string appVersion;
	public string bundle;

	/// <summary>
	/// Seconds: the least time between two server logins or syncs.
	/// </summary>
	public int serverSyncTime = 3600;
	/// <summary>
	/// Seconds between two score syncs with the game services.
	/// </summary>
	public int servicesSyncTime = 86400;
	/// <summary>
	/// Seconds between two friend list fetches from the game services.
	/// </summary>
	public int friendSyncTime = 86400;
	/// <summary>
	/// Seconds a player waits before inviting friends again.
	/// </summary>
	public int inviteFriendTime = 86400;
	/// <summary>
	/// Seconds between two polls for new challenges and challenge results.
	/// </summary>
	public int checkChallengeServerTime = 300;

	/// <summary>
	/// How many own challenges a player may keep.
	/// </summary>
	public int challengerGamesLimit = 10;

	#endregion

	// ==================
	// SCORING
	// ==================
	#region Scoring

	public float ptsPerBonusObj;
	public float ptsPerMissedBonus;
	public float ptsPerDrift;
	public float ptsPerExtendedTime;
	public float ptsPerRoundFinished;
	/// <summary>
	/// Points of the first place; place n gets this divided by n (integer division).
	/// </summary>
	public int ptsForFirstPosition;
	public float moneyPerPts;

	/// <summary>
	/// Price of trying a challenge again after game over.
	/// </summary>
	public int tryAgainPrice;
	public PriceType tryAgainPriceType;
	/// <summary>
	/// Money per second of extra time when a survival run is revived.
	/// </summary>
	public float waypointTimePrice;

	#endregion

	/// <summary>
	/// First step of GameManager.Awake: the database assets build their lookups, so GameBase can
	/// read them next. Achievement and leaderboard ids are set here too.
	/// </summary>
	protected void OnGameSettingsAwake ()
	{
		if (vehicleDB != null)
			vehicleDB.Init ();
		if (trackDB != null)
			trackDB.Init ();
		if (modeDB != null)
			modeDB.Init ();
		if (careerDB != null)
			careerDB.Init ();
		if (achievementsDB != null)
			achievementsDB.Init ();
		if (leaderboardsDB != null)
			leaderboardsDB.Init ();
		if (missionTypeDB != null)
			missionTypeDB.Init ();
	}
}
