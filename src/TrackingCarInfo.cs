using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Race progress of one car, the player's or an AI's. WaypointTrigger reports every waypoint the
/// car reaches and StartAndFinishTrigger every crossing of the line. For the player it also keeps
/// the round: the countdown (Timeout at zero), laps up to RoundFinished, drift, overtakes and their
/// combo window, the position among the cars in LevelManager.orderedTrackList, and at game over
/// the missions.
/// </summary>
public class TrackingCarInfo : MonoBehaviour
{
	[HideInInspector]
	public bool isPlayer;

	/// <summary>
	/// Last waypoint reached, -1 before any. latestWaypointInd is the last one reached going the
	/// right way: the player is put back there after a fall.
	/// </summary>
	[HideInInspector]
	public int currentWaypointInd = -1;
	[HideInInspector]
	public int latestWaypointInd = -1;
	[HideInInspector]
	public bool goingToWrongWay;

	/// <summary>
	/// Laps completed in this round. A crossing of the line counts only after the car has driven at
	/// least half of the waypoints since its last crossing, so the crossing that starts the round,
	/// or driving back and forth over the line, adds no lap. An AI car put on the track later starts
	/// with the waypoints from the line (at waypoint 0) to its own.
	/// </summary>
	[HideInInspector]
	public int laps;
	[HideInInspector]
	public bool raceFinishedForPlayer;

	/// <summary>
	/// The first mission of the game; every mission of the game is checked at game over.
	/// </summary>
	public PlayerMission mainMission = new PlayerMission();

	[HideInInspector]
	public int bonusFinished;
	[HideInInspector]
	public int bonusScore;

	/// <summary>
	/// Scores of the round running: drift points, cars overtaken and their points, seconds won at
	/// checkpoints, revives, and the place the round was finished in (at least 1).
	/// </summary>
	[HideInInspector]
	public int roundDrift;
	[HideInInspector]
	public int roundOvertakeScore;
	[HideInInspector]
	public int roundOvertakePts;
	[HideInInspector]
	public int roundExtendedTime;
	[HideInInspector]
	public int revives;
	[HideInInspector]
	public int roundPosition = 1;

	/// <summary>
	/// Metres the player drove in this game while the round was running.
	/// </summary>
	[HideInInspector]
	public float distance;

	[SerializeField]
	private int ptsPerOvertake = 100;
	/// <summary>
	/// Seconds left in the overtake combo window when the popup warns that the combo will end.
	/// </summary>
	[SerializeField]
	private float overtakeWillFinishTime = 1.5f;
	/// <summary>
	/// Drift points per second of drifting, times the car's driftPoint.
	/// </summary>
	[SerializeField]
	private float driftPointsPerSecond = 100f;

	private Transform myTransform;
	private VehicleLevelSpec spec;
	private List<PlayerMission> playerMissions = new List<PlayerMission>();

	private int finishedRounds;
	private int stepsSinceLine;
	private bool timerActive;
	private float timeLeft;
	private float roundTime;
	private float bestRoundTime;
	private float currentDrift;
	private int totalDrift;
	private int totalOvertakes;
	private int bestPosition;
	private int currentPosition = 1;
	private float rankKey;

	private int combo;
	private int comboPts;
	private float comboTimer;
	private bool comboWillFinish;

	private bool refreshing;
	private Vector3 lastPosition;

	private int waypointCount
	{
		get
		{
			if (CachedComponents.Instance == null || CachedComponents.Instance.waypoints == null)
				return 0;
			return CachedComponents.Instance.waypoints.Length;
		}
	}

	public int nextPointInd
	{
		get
		{
			int n = waypointCount;
			if (n == 0 || currentWaypointInd < 0)
				return 0;
			return (currentWaypointInd + 1) % n;
		}
	}

	void Awake()
	{
		myTransform = transform;
		isPlayer = gameObject.tag.Equals(Tags.player);
		lastPosition = myTransform.position;

		if (GameManager.Instance != null && GameManager.Instance.missions != null)
		{
			foreach (Mission mission in GameManager.Instance.missions)
			{
				if (mission == null)
					continue;
				PlayerMission playerMission = new PlayerMission();
				playerMission.CopyMission(mission);
				playerMissions.Add(playerMission);
			}
		}
		if (playerMissions.Count > 0)
			mainMission = playerMissions[0];
	}

	void OnEnable()
	{
		Delegates.OnLevelStateChanged += OnLevelStateChanged;
		stepsSinceLine = isPlayer ? 0 : Mathf.Max(currentWaypointInd, 0);
		goingToWrongWay = false;
		lastPosition = myTransform.position;
		if (LevelManager.Instance != null && !LevelManager.Instance.orderedTrackList.Contains(this))
			LevelManager.Instance.orderedTrackList.Add(this);
	}

	void OnDisable()
	{
		Delegates.OnLevelStateChanged -= OnLevelStateChanged;
		if (LevelManager.Instance != null)
			LevelManager.Instance.orderedTrackList.Remove(this);
	}

	void OnLevelStateChanged(LevelState state)
	{
		if (state == LevelState.Initialize)
			NewRound();
	}

	/// <summary>
	/// A round starts from the spawn point LevelManager has just put the car on, with a full
	/// countdown: the level's timer (the bonus stage timer in a bonus stage) times the car's
	/// timerMultiplier. A level timer of 0 means no countdown.
	/// </summary>
	void NewRound()
	{
		laps = 0;
		stepsSinceLine = 0;
		raceFinishedForPlayer = false;
		goingToWrongWay = false;
		roundDrift = 0;
		currentDrift = 0;
		roundOvertakeScore = 0;
		roundOvertakePts = 0;
		roundExtendedTime = 0;
		revives = 0;
		bonusScore = 0;
		roundTime = 0;
		combo = 0;
		comboPts = 0;
		comboWillFinish = false;
		lastPosition = myTransform.position;

		float levelTimer = LevelManager.Instance.countDownTimer;
		timerActive = levelTimer > 0;
		timeLeft = levelTimer * (spec != null ? spec.timerMultiplier : 1f);
	}

	void Update()
	{
		if (!isPlayer || LevelManager.Instance == null)
			return;

		bool playing = LevelManager.Instance.isPlayingState;
		Vector3 position = myTransform.position;
		// A respawn moves the car without driving, so its jump is not counted.
		if (playing && !refreshing)
			distance += Vector3.Distance(position, lastPosition);
		lastPosition = position;

		UpdatePositions();

		if (playing)
			UpdateOvertakeCombo();

		if (LevelManager.Instance.levelState == LevelState.Started)
		{
			roundTime += Time.deltaTime;
			LevelManager.Instance.CheckAchievement(AchievementCheckTime.Runtime, Parameter.RuntimeDistance, distance);
			if (timerActive)
			{
				timeLeft -= Time.deltaTime;
				if (timeLeft <= 0)
				{
					timeLeft = 0;
					LevelManager.Instance.ChangeLevelState(LevelState.Timeout);
				}
			}
		}
	}

	public void SetVehicleSpec(VehicleLevelSpec _spec)
	{
		spec = _spec;
	}

	// ############################################ WAYPOINTS ##########################################

	/// <summary>
	/// Reaching the waypoint after the current one (or one up to half the circuit ahead, when some
	/// were missed) is progress; reaching one behind is driving the wrong way, which the player is
	/// told until he goes the right way again.
	/// </summary>
	public void SetWaypoint(int index, int prevIndex)
	{
		if (index == currentWaypointInd)
			return;

		int n = waypointCount;
		int ahead = 1;
		if (n > 0 && currentWaypointInd >= 0)
			ahead = ((index - currentWaypointInd) % n + n) % n;

		if (currentWaypointInd < 0 || currentWaypointInd == prevIndex || ahead <= n / 2)
		{
			stepsSinceLine += ahead;
			currentWaypointInd = index;
			latestWaypointInd = index;
			if (goingToWrongWay)
			{
				goingToWrongWay = false;
				if (isPlayer)
					LevelUIs.Instance.WrongWay(false);
			}
		}
		else
		{
			stepsSinceLine -= n - ahead;
			currentWaypointInd = index;
			goingToWrongWay = true;
			if (isPlayer)
				LevelUIs.Instance.WrongWay(true);
		}
	}

	/// <summary>
	/// A crossing of the start and finish line. For the player a lap counts only while the round
	/// is running (not in a bonus stage), and the round is finished when his laps reach the level's
	/// lap count.
	/// </summary>
	public void RoundTriggered()
	{
		bool fullLap = stepsSinceLine >= waypointCount / 2;
		stepsSinceLine = 0;
		if (!isPlayer)
		{
			if (fullLap)
				laps++;
			return;
		}

		if (!fullLap || LevelManager.Instance == null || LevelManager.Instance.levelState != LevelState.Started ||
			LevelManager.Instance.isBonusStage || raceFinishedForPlayer)
			return;

		laps++;
		if (Delegates.OnLapTriggered != null)
			Delegates.OnLapTriggered(laps, LevelManager.Instance.lapCount);

		if (laps >= LevelManager.Instance.lapCount)
			FinishRound();
	}

	public bool isLastLap()
	{
		if (LevelManager.Instance == null)
			return false;
		return laps >= LevelManager.Instance.lapCount - 1;
	}

	void FinishRound()
	{
		raceFinishedForPlayer = true;
		finishedRounds++;
		UpdatePositions();
		SetPos(currentPosition);
		if (bestRoundTime <= 0 || roundTime < bestRoundTime)
			bestRoundTime = roundTime;

		if (Delegates.PlayerWillFinishLevel != null)
			Delegates.PlayerWillFinishLevel();

		LevelManager.Instance.ChangeLevelState(LevelState.RoundFinished);
	}

	public int GetFinishedRounds()
	{
		return finishedRounds;
	}

	public int GetCurrentRound()
	{
		return finishedRounds + 1;
	}

	/// <summary>
	/// Before a respawn the car is put back on its last waypoint reached the right way; for 1.5 s
	/// after it (RefreshCar) its move is not driving.
	/// </summary>
	public void PlayerWillRefresh(bool willRefresh)
	{
		refreshing = willRefresh;
		if (!willRefresh || latestWaypointInd < 0)
			return;

		int n = waypointCount;
		if (n > 0 && currentWaypointInd >= 0)
			stepsSinceLine += ((latestWaypointInd - currentWaypointInd) % n + n) % n;
		currentWaypointInd = latestWaypointInd;
		goingToWrongWay = false;
	}

	// ############################################ POSITION ###########################################

	/// <summary>
	/// Orders the cars of LevelManager.orderedTrackList from first to last, as
	/// VehicleAIControl.isPlayerInFront does: by laps, then by waypoint, to the fraction of the way
	/// to the next waypoint. Cars not yet on the circuit go last.
	/// </summary>
	void UpdatePositions()
	{
		List<TrackingCarInfo> cars = LevelManager.Instance.orderedTrackList;
		cars.RemoveAll(car => car == null);
		if (!cars.Contains(this))
			cars.Add(this);

		foreach (TrackingCarInfo car in cars)
			car.rankKey = car.currentWaypointInd < 0 ? float.MinValue : car.laps * waypointCount + car.currentWaypointInd + car.SegmentProgress();

		cars.Sort((a, b) => b.rankKey.CompareTo(a.rankKey));
		currentPosition = cars.IndexOf(this) + 1;
	}

	float SegmentProgress()
	{
		if (waypointCount < 2 || currentWaypointInd < 0)
			return 0f;
		Vector3 from = CachedComponents.Instance.waypoints[currentWaypointInd].position;
		Vector3 to = CachedComponents.Instance.waypoints[nextPointInd].position;
		float segment = Vector3.Distance(from, to);
		if (segment <= 0)
			return 0f;
		return Mathf.Clamp01(1f - Vector3.Distance(myTransform.position, to) / segment);
	}

	public void SetPos(int pos)
	{
		roundPosition = Mathf.Max(1, pos);
		if (bestPosition == 0 || roundPosition < bestPosition)
			bestPosition = roundPosition;
	}

	/// <summary>
	/// The player's place among the cars now, 1 for the first.
	/// </summary>
	public float GetPosScore()
	{
		return currentPosition;
	}

	// ############################################ TIME ###############################################

	public void PassCheckpoint(float extraTime)
	{
		timeLeft += extraTime;
		roundExtendedTime += Mathf.RoundToInt(extraTime);
	}

	/// <summary>
	/// A timed-out round continues with the bought (or watched) time.
	/// </summary>
	public void Revive(float extraTime)
	{
		revives++;
		timeLeft += extraTime;
		goingToWrongWay = false;
	}

	// ############################################ DRIFT ##############################################

	/// <summary>
	/// Called every physics step of a drift; the drift's points are kept apart until it ends.
	/// </summary>
	public void Drifting()
	{
		float driftPoint = spec != null ? spec.driftPoint : 1f;
		currentDrift += driftPoint * driftPointsPerSecond * Time.deltaTime;
	}

	/// <summary>
	/// An ended drift adds its points to the round; a failed one (a crash) loses them.
	/// </summary>
	public void DriftEnded(bool failed)
	{
		if (currentDrift <= 0)
			return;
		if (!failed)
		{
			int points = Mathf.RoundToInt(currentDrift);
			roundDrift += points;
			totalDrift += points;
		}
		currentDrift = 0;
	}

	public float GetDriftScore()
	{
		return roundDrift + currentDrift;
	}

	// ############################################ OVERTAKE ###########################################

	/// <summary>
	/// Every overtake within LevelManager.waitForOvertakeComboTime of the one before raises the
	/// combo; an overtake is worth ptsPerOvertake times the combo.
	/// </summary>
	public void Overtaked()
	{
		if (LevelManager.Instance == null || !LevelManager.Instance.isPlayingState)
			return;

		combo++;
		int pts = ptsPerOvertake * combo;
		comboPts += pts;
		roundOvertakeScore++;
		roundOvertakePts += pts;
		totalOvertakes++;
		comboTimer = LevelManager.Instance.waitForOvertakeComboTime;
		comboWillFinish = false;
		LevelUIs.Instance.Overtaked(combo, comboPts);
	}

	void UpdateOvertakeCombo()
	{
		if (combo == 0)
			return;
		comboTimer -= Time.deltaTime;
		if (!comboWillFinish && comboTimer <= overtakeWillFinishTime)
		{
			comboWillFinish = true;
			LevelUIs.Instance.OvertakeWillFinished();
		}
		if (comboTimer <= 0)
			OvertakeComboFinished();
	}

	public void OvertakeComboFinished()
	{
		if (combo == 0)
			return;
		combo = 0;
		comboPts = 0;
		comboWillFinish = false;
		if (LevelUIs.Instance != null)
			LevelUIs.Instance.OvertakeFinished();
	}

	/// <summary>
	/// A crash ends the overtake combo.
	/// </summary>
	public void Crashed()
	{
		OvertakeComboFinished();
	}

	// ############################################ BONUS ##############################################

	public void BonusPlus()
	{
		bonusScore++;
	}

	public void IncreaseBonusRound()
	{
		bonusFinished++;
	}

	public void BonusRoundFinished()
	{
		raceFinishedForPlayer = true;
		LevelManager.Instance.ChangeLevelState(LevelState.BonusRoundFinished);
	}

	// ############################################ GAME OVER ##########################################

	public long GetTotalDistanceScore()
	{
		return (long)distance;
	}

	/// <summary>
	/// The game is over: every mission of the game is checked, their count goes to the game over
	/// results, a career event keeps its completed missions, a challenger's run becomes the
	/// challenge with its replay, and a challenged run is decided and sent.
	/// </summary>
	public void GameOver()
	{
		raceFinishedForPlayer = true;
		OvertakeComboFinished();
		DriftEnded(false);

		List<int> completed = new List<int>();
		for (int i = 0; i < playerMissions.Count; i++)
		{
			playerMissions[i].playerScore.Value = MissionScore(playerMissions[i].missionType);
			if (playerMissions[i].CheckIsCompleted())
				completed.Add(i);
		}

		LevelResults results = LevelManager.Instance.gameOverResults;
		results.completedMissionCount = completed.Count;
		results.isMainMissionCompleted = mainMission.completed;
		results.missionScore = mainMission.toString(true);

		Type mode = GameManager.Instance.currentGameMode;
		if (mode == typeof(Career))
			GameManager.Instance.UpdateUserCareerEvents(completed);
		else if (mode == typeof(ChallengerMode))
			SaveChallengerRun();
		else if (mode == typeof(ChallengedMode))
			FinishChallengedRun();
	}

	/// <summary>
	/// Classic is won by place, TimeTrial by the best round time in seconds; the others count the
	/// game's distance, drift points, overtakes or finished rounds.
	/// </summary>
	float MissionScore(MissionType type)
	{
		switch (type)
		{
			case MissionType.Classic:
				return bestPosition;
			case MissionType.Distance:
				return distance;
			case MissionType.Drift:
				return totalDrift;
			case MissionType.Overtake:
				return totalOvertakes;
			case MissionType.TimeTrial:
				return bestRoundTime;
			default:
				return finishedRounds;
		}
	}

	/// <summary>
	/// Only a finished run makes a challenge.
	/// </summary>
	void SaveChallengerRun()
	{
		long score = mainMission.playerLongScore;
		if (score <= 0)
			return;
		GameManager gameManager = GameManager.Instance;
		new ChallengerMode(gameManager.currentChallengerGame).SetChallengerScore(score, gameManager.currentReplayData);
		gameManager.SaveChallengerGame();
	}

	/// <summary>
	/// The better of this run and an earlier one is the challenged score. A win or a draw is
	/// recorded and sent; anything else ends as a lost or left challenge.
	/// </summary>
	void FinishChallengedRun()
	{
		GameManager gameManager = GameManager.Instance;
		ChallengedGame game = gameManager.currentChallengedGame;
		long score = mainMission.playerLongScore;
		if (score > 0)
			game.challenged_score = Custom.GetMaxScore(game.GetMissionType(), game.challenged_score, score);

		if (game.isWinner())
		{
			gameManager.WinChallengedGame();
		}
		else if (game.isChallengeDraw())
		{
			gameManager.DrawChallengedGame();
			gameManager.SendChallengedScoreToServer();
		}
		else
		{
			gameManager.AbortChallengedGame();
		}
	}
}
