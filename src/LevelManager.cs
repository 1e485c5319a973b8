/*
 * Runs one racing level as a singleton component. Awake readies the player car and sorts the
 * achievements, and one second later GameReady spawns the replay ghost and enters the Initialize
 * state. ChangeLevelState does the side effects for each target state while levelState still holds
 * the old one, then stores the new state and broadcasts it through Delegates.OnLevelStateChanged.
 * FixedUpdate smooths the controller's drift flag into timed start, near-end and completed
 * signals. The CustomUpdate poller waits in Timeout for the car to stop and then offers a paid
 * continue or ends the game. Results are kept per round in results and added up in
 * gameOverResults, which at game over is turned into money, hi scores and statistics, and becomes
 * results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no check for an existing instance, so the most recently awakened
    /// LevelManager is the one other code reaches.
    /// </summary>
    public static LevelManager Instance;

    /// <summary>
    /// Written by ChangeLevelState and also by the OnLevelStateChanged handler, so state changes
    /// broadcast by other code reach this field too. Awake and OnEnable reset it to Initialize.
    /// </summary>
    public LevelState levelState;

    public float waitForOvertakeComboTime = 5f;

    [HideInInspector]
    public bool isDrifting, driftWillCompleted;
    /// <summary>
    /// Time.time of the most recent physics step in which a confirmed drift was still going. The
    /// end-of-drift gaps are measured from it.
    /// </summary>
    private float lastDriftTime;
    private bool driftStarted;
    /// <summary>
    /// Adds up fixed-step time while the controller drifts before the drift is confirmed.
    /// DriftFailed sets it to -1, so with startDriftDuration 0.5 the next drift needs 1.5 s of
    /// drifting before it counts.
    /// </summary>
    private float driftStartCounter;
    /// <summary>
    /// A one-step pulse: true only in the FixedUpdate in which a drift ends well, and cleared at
    /// the start of every playing step.
    /// </summary>
    public bool driftCompleted;
    [SerializeField]
    public List<float> maxTimePerWaypoint = new List<float>();
    [SerializeField]
    public float maxAccelTime = 2f;

    public System.Type gameMode { get { return GameManager.Instance.currentGameMode; } }

    public Mission[] missions { get { return GameManager.Instance.missions; } }

    public int lapCount { get { return GameManager.Instance.levelLaps; } }

    /// <summary>
    /// A bonus stage uses its own timer length in place of the level countdown.
    /// </summary>
    public float countDownTimer { get { return (isBonusStage) ? GameManager.Instance.bonusStageTimer : GameManager.Instance.levelCountDownTimer; } }

    /// <summary>
    /// Per-round figures. Their nodes are rebuilt on every calculation, and at game over the whole
    /// object is replaced by a copy of gameOverResults.
    /// </summary>
    public LevelResults results = new LevelResults();
    /// <summary>
    /// Totals added up across every round and bonus stage of one game. They are turned into money
    /// and hi scores when the game ends.
    /// </summary>
    public LevelResults gameOverResults = new LevelResults();

    [HideInInspector]
    public Vehicle playerCarData = new Vehicle();

    [HideInInspector]
    public UserVehicle playerCar = new UserVehicle();

    [HideInInspector]
    public MissionType mainMissionType { get { return CachedComponents.Instance.playerTrackingInfo.mainMission.missionType; } }


    [HideInInspector]
    public TrackingCarInfo playerInfo { get { return CachedComponents.Instance.playerTrackingInfo; } }
    [HideInInspector]
    public List<TrackingCarInfo> orderedTrackList = new List<TrackingCarInfo>();


    /// <summary>
    /// Set in SpawnGhost. CreateGhostRadarObj reads it and is only invoked after it has been set.
    /// </summary>
    private ObjectReplayer ghostReplayer;
    private GameObject player;

    private float orgVolume = 1f;
    /// <summary>
    /// Decided again at every Initialize from shouldStartBonusStage. It turns off achievement
    /// checks and switches countDownTimer.
    /// </summary>
    public bool isBonusStage;

    /// <summary>
    /// The controller's raw per-step drift flag, as opposed to the public isDrifting, which only
    /// turns true after startDriftDuration.
    /// </summary>
    private bool IsDrifting { get { return CachedComponents.Instance.vehicleController.isDrifting; } }

    /// <summary>
    /// Seconds without drifting after which a started drift is counted as completed.
    /// </summary>
    public float endDriftDuration = 1.8f;

    private float startDriftDuration = 0.5f;

    public bool driftFailed
    {
        get
        {
            return CachedComponents.Instance.vehicleController.driftFailed;
        }
    }

    /// <summary>
    /// The same two states in which FixedUpdate runs the drift logic and CustomUpdate acts.
    /// </summary>
    public bool isPlayingState
    {
        get
        {
            return (levelState.Equals(LevelState.Started) || levelState.Equals(LevelState.Timeout));
        }
    }

    /// <summary>
    /// The three buckets are filled by PrepareAchievements. Each achievement goes into at most one
    /// of them.
    /// </summary>
    private List<Achievement> runtimeAchievements = new List<Achievement>();
    private List<Achievement> gameOverAchievements = new List<Achievement>();
    private List<Achievement> roundFinishedAchievements = new List<Achievement>();

    /// <summary>
    /// Upper limit on bonus stages played in one game, compared with playerInfo.bonusFinished.
    /// </summary>
    public int bonusStageCount = 3;

    /// <summary>
    /// True after every even, non-zero number of finished rounds while bonus stages remain. With
    /// bonusFinished 0: after 2 rounds true, after 3 false, after 4 true. It is never true during a
    /// bonus stage.
    /// </summary>
    public bool shouldStartBonusStage
    {
        get
        {
            return (!isBonusStage && playerInfo.bonusFinished < bonusStageCount && playerInfo.GetFinishedRounds() > 0 && playerInfo.GetFinishedRounds() % 2 == 0);
        }
    }

    /// <summary>
    /// Ignored unless a bonus stage is running in the Started state.
    /// </summary>
    public void BonusPlus()
    {
        if (isBonusStage && levelState == LevelState.Started)
        {
            StartCoroutine(BonusPlusCo());
        }
    }

    private IEnumerator BonusPlusCo()
    {
        // After a 0.3 second wait, the sound plays, the score goes up, and then the UI gets the
        // score that already includes the increase.
        yield return Yielders.Get(0.3f);
        AudioController.Instance.PlayDuba(true);
        playerInfo.BonusPlus();
        LevelUIs.Instance.dubaTextUI.BonusPlus(playerInfo.bonusScore);
    }


    /// <summary>
    /// Rebuilds the three buckets from GameManager's achievements. Completed ones and ones tied to
    /// a different game mode are left out. Each achievement is filed by the checkTime of the first
    /// condition that is Runtime, GameOver or RoundFinish, so all its conditions are then checked
    /// only at that time. An achievement with no such condition lands in no bucket.
    /// </summary>
    private void PrepareAchievements()
    {
        runtimeAchievements = new List<Achievement>();
        gameOverAchievements = new List<Achievement>();
        roundFinishedAchievements = new List<Achievement>();

        foreach (Achievement achievement in GameManager.Instance.achievements)
        {
            if (achievement.completed)
                continue;

            // A null mode type means the achievement applies in every game mode.
            if ((achievement.mode.Type != null && !achievement.completed) && achievement.mode.Type != GameManager.Instance.currentGameMode)
                continue;

            foreach (AchieveCondition condition in achievement.conditions)
            {
                if (condition.checkTime == AchievementCheckTime.Runtime)
                {
                    runtimeAchievements.Add(achievement);
                    break;
                }
                if (condition.checkTime == AchievementCheckTime.GameOver)
                {
                    gameOverAchievements.Add(achievement);
                    break;
                }
                if (condition.checkTime == AchievementCheckTime.RoundFinish)
                {
                    roundFinishedAchievements.Add(achievement);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing during a bonus stage. For each open achievement in the chosen bucket, only the
    /// conditions whose param matches m_param are evaluated against m_score. Conditions already
    /// completed still count, so an achievement with several conditions can complete over separate
    /// calls with different parameters.
    /// </summary>
    public void CheckAchievement(AchievementCheckTime checkTime, Parameter m_param, float m_score)
    {
        if (isBonusStage)
            return;

        // For a checkTime that is none of the three, the list stays empty and the call has no
        // effect.
        List<Achievement> listToBeChecked = new List<Achievement>();

        if (checkTime == AchievementCheckTime.Runtime)
        {
            // The bucket itself is used, not a copy.
            listToBeChecked = runtimeAchievements;
        }
        else if (checkTime == AchievementCheckTime.RoundFinish)
        {
            listToBeChecked = roundFinishedAchievements;
        }
        else if (checkTime == AchievementCheckTime.GameOver)
        {
            listToBeChecked = gameOverAchievements;
        }


        foreach (Achievement achievement in listToBeChecked)
        {
            if (achievement.completed)
                continue;

            int completedConditionCount = 0;
            foreach (AchieveCondition condition in achievement.conditions)
            {
                if (condition.completed)
                {
                    completedConditionCount++;
                    continue;
                }

                if (condition.param == m_param)
                {
                    bool isCompleted = CompareAchievementCondition(condition.score, m_score, condition.comparing);

                    bool hasDuration = (condition.duration > 0);

                    // A condition with a duration must pass on consecutive calls. Each passing
                    // call takes Time.deltaTime off m_timer, and a failing call reloads the full
                    // duration. With duration 3 and 0.02 s per call, that is about 150 passing
                    // calls in a row.
                    if (hasDuration)
                    {
                        if (isCompleted)
                        {
                            condition.m_timer -= Time.deltaTime;
                            if (condition.m_timer <= 0)
                            {
                                condition.completed = true;
                                condition.m_timer = condition.duration;
                            }
                        }
                        else
                        {
                            condition.m_timer = condition.duration;
                        }
                    }
                    else
                    {
                        // Without a duration, completion follows the latest comparison. Once it is
                        // true, the completed check above skips the condition from then on, so it
                        // stays completed.
                        condition.completed = isCompleted;
                    }

                    if (condition.completed)
                        completedConditionCount++;
                }
            }

            // For example, with 3 conditions, 2 completed earlier and the third passing now, the
            // count is 3 == 3 and the achievement is completed.
            if (completedConditionCount == achievement.conditions.Count)
            {
                achievement.completed = true;
                Debug.Log("KAZANDIN: " + achievement.title);
                GameManager.Instance.CompleteAchievement(achievement.achievementId, true);
            }
        }
    }

    /// <summary>
    /// Compares the user's score (left) with the target (right) using the operator chosen by
    /// comparer. Esit is an exact float equality, and an unrecognised operator gives false.
    /// </summary>
    public bool CompareAchievementCondition(float m_achievementScore, float m_userScore, CustomOperator comparer)
    {
        switch (comparer)
        {
            case CustomOperator.Buyuk:
                return m_userScore > m_achievementScore;
            case CustomOperator.BuyukEsit:
                return m_userScore >= m_achievementScore;
            case CustomOperator.Kucuk:
                return m_userScore < m_achievementScore;
            case CustomOperator.KucukEsit:
                return m_userScore <= m_achievementScore;
            case CustomOperator.Esit:
                return m_userScore == m_achievementScore;
            default:
                return false;
        }
    }

    /// <summary>
    /// Instance is set first so that code called from PrepareGame can reach this object. timeScale
    /// is reset because this class sets it to 0 on pause and to 0.6 during round-end slow motion.
    /// </summary>
    void Awake()
    {
        Instance = this;
        levelState = LevelState.Initialize;
        Time.timeScale = 1;
        isBonusStage = false;

        PrepareGame();

        PrepareAchievements();
    }

    /// <summary>
    /// Subscribes to the pause and state broadcasts. OnDisable removes them, so enabling the
    /// component again does not add the handlers twice.
    /// </summary>
    void OnEnable()
    {
        if (!enabled)
            return;

        levelState = LevelState.Initialize;

        Delegates.OnLevelStateChanged += OnLevelStateChanged;
        Delegates.OnGamePaused += OnGamePaused;
    }

    void OnDisable()
    {
        Delegates.OnLevelStateChanged -= OnLevelStateChanged;
        Delegates.OnGamePaused -= OnGamePaused;
    }

    /// <summary>
    /// Outside Started and Timeout, every physics step ends any drift and returns. While playing, a
    /// drift failure is handled first, and then the raw controller flag is turned into the smoothed
    /// drift signals.
    /// </summary>
    void FixedUpdate()
    {
        if (!enabled)
            return;

        if (!levelState.Equals(LevelState.Started) && !levelState.Equals(LevelState.Timeout))
        {
            CachedComponents.Instance.playerTrackingInfo.DriftEnded(driftFailed);
            return;
        }

        if (driftFailed)
        {
            DriftFailed();
        }

        driftCompleted = false;
        if (IsDrifting)
        {
            AudioController.Instance.Drifting(false);

            driftWillCompleted = false;
            // The drift is confirmed only after more than startDriftDuration of drifting steps has
            // added up. The counter is not cleared when the controller stops drifting before
            // confirmation, so short separate bursts add up.
            if (!driftStarted)
            {
                driftStartCounter += Time.deltaTime;
                if (driftStartCounter > startDriftDuration)
                {
                    isDrifting = true;
                    driftStarted = true;
                    driftStartCounter = 0;
                }
                else
                {
                    isDrifting = false;
                    driftStarted = false;
                }
            }
            else
            {
                driftStarted = true;
                // Once confirmed, each drifting step records Time.time, so the end gaps start from
                // the last step that drifted.
                lastDriftTime = Time.time;
                isDrifting = true;

            }
        }
        else
        {
            isDrifting = false;
            // Example: with lastDriftTime 10.0 and endDriftDuration 1.8, driftWillCompleted is
            // true from 10.5 on. After 11.8 the drift completes, DriftEnded is called once, and
            // driftStarted is cleared so it does not fire again.
            if (driftStarted && lastDriftTime + 0.5f < Time.time)
            {
                driftWillCompleted = true;
                if (lastDriftTime + endDriftDuration < Time.time)
                {
                    driftStarted = false;
                    driftCompleted = true;
                    driftWillCompleted = false;
                    CachedComponents.Instance.playerTrackingInfo.DriftEnded(driftFailed);
                    driftStartCounter = 0;
                }
            }
        }

        if (isDrifting)
        {
            // Called every physics step while the smoothed flag is on.
            CachedComponents.Instance.playerTrackingInfo.Drifting();
        }
    }
    /// <summary>
    /// Called on every playing step while the controller reports a failure. Setting the counter to
    /// -1 makes the next drift take longer to confirm.
    /// </summary>
    private void DriftFailed()
    {
        driftStartCounter = -1;
        driftStarted = false;
        isDrifting = false;
        CachedComponents.Instance.playerTrackingInfo.DriftEnded(driftFailed);
    }

    void OnGamePaused(bool isPaused)
    {
        // 0 freezes scaled time. Resuming always sets 1, which also ends any 0.6 slow motion.
        Time.timeScale = (isPaused ? 0 : 1);
    }

    void OnLevelStateChanged(LevelState _state)
    {
        // Also receives the broadcasts sent by ChangeLevelState itself, which set the same value
        // again.
        levelState = _state;
    }

    /// <summary>
    /// In Demo mode a player object already placed and tagged in the scene is used. Other modes
    /// create the car from the chosen vehicle data. If Demo finds no player, it returns before
    /// GameReady is scheduled.
    /// </summary>
    void PrepareGame()
    {
        orgVolume = GameManager.Instance.options.volume;
        if (GameManager.Instance.currentGameMode.Equals(typeof(Demo)))
        {
            player = GameObject.FindGameObjectWithTag(Tags.player);
            if (!player)
            {
                Debug.Log("player yok");
                return;
            }

            FindPlayer();

            RepositionPlayer();

            LevelUIs.Instance.LevelSetted();
        }
        else
        {
            FindPlayer();

            SpawnPlayer();
        }

        // Invoked by name one second later, which starts the first Initialize.
        Invoke("GameReady", 1);

    }

    /// <summary>
    /// The AI and the ghost are set up before the first Initialize state. Each completed load
    /// counts once in IncreaseGameCount.
    /// </summary>
    void GameReady()
    {
        AIManager.Instance.FirstInitialization();
        SpawnGhost();
        ChangeLevelState(LevelState.Initialize);
        GameManager.Instance.IncreaseGameCount();
        LevelUIs.Instance.LevelSetted();
    }

    /// <summary>
    /// Must run before SpawnPlayer, which takes its prefab from playerCarData.
    /// </summary>
    void FindPlayer()
    {
        playerCar = GameManager.Instance.GetUserCurrentVehicle();
        playerCarData = GameManager.Instance.GetUserCurrentVehicleDetails();
    }

    /// <summary>
    /// Creates the car, places it on the spawn point and applies the saved paint. The material is
    /// the default one at GraphicQuality.NORMAL and the low one otherwise. Any early return for a
    /// missing material also skips the CacheVehicleComponents call at the end.
    /// </summary>
    void SpawnPlayer()
    {
        player = Custom.CreateObject(playerCarData.playerPrefab);

        RepositionPlayer();

        SetVehicleStyle style = player.GetComponent<SetVehicleStyle>();

        if (style != null)
        {
            if (playerCar.currentPaintStyle == VehiclePaintStyle.Color)
            {
                if (GameManager.Instance == null) { Debug.Log("gamemanager yok");  return; }

                if (playerCarData.defaultMaterial == null) { Debug.Log("color normal material yok");  return; }

                if (playerCarData.lowMaterial == null) { Debug.Log("color low material yok");  return; }

                Debug.Log(GameManager.Instance.options.graphicQuality + " " + playerCarData.defaultMaterial.name + " " + playerCarData.lowMaterial.name);
                Material m = (GameManager.Instance.options.graphicQuality == GraphicQuality.NORMAL) ? playerCarData.defaultMaterial : playerCarData.lowMaterial;
                // Color paint takes the color at currentStyleId from the vehicle's colors. The
                // sticker branch below indexes stickers with the same id.
                style.SetColor(playerCarData.colors[playerCar.currentStyleId].color, m);

            }
            else
            {
                if (GameManager.Instance == null) { Debug.Log("gamemanager yok"); return; }

                if (playerCarData.stickers[playerCar.currentStyleId].mat == null) { Debug.Log("style normal material yok");  return; }

                if (playerCarData.stickers[playerCar.currentStyleId].lowMat == null) { Debug.Log("style low material yok"); return; }

                Debug.Log(GameManager.Instance.options.graphicQuality + " " + playerCarData.stickers[playerCar.currentStyleId].mat.name + " " + playerCarData.stickers[playerCar.currentStyleId].lowMat.name);
                Material m = (GameManager.Instance.options.graphicQuality == GraphicQuality.NORMAL) ? playerCarData.stickers[playerCar.currentStyleId].mat : playerCarData.stickers[playerCar.currentStyleId].lowMat;
                style.SetStyle(m);
            }
        }
        else
        {
            Debug.Log("SetVehicleStyle scripti eklenmemis");
        }

        // Registers the spawned car with CachedComponents, which playerInfo and vehicleController
        // read from.
        CachedComponents.Instance.CacheVehicleComponents(player, playerCarData, GameManager.Instance.autoStart);
    }

    /// <summary>
    /// Only ChallengedMode with stored replay data gets a ghost. The replay is converted through
    /// its saved form into a new ReplayObject marked as a Ghost. The ghost is placed at the first
    /// snapshot, so the replay needs at least one. Pending radar creation is cancelled first so
    /// that repeated calls do not stack it.
    /// </summary>
    void SpawnGhost()
    {
        CancelInvoke("CreateGhostRadarObj");
        if (GameManager.Instance.currentGameMode.Equals(typeof(ChallengedMode)) &&
            GameManager.Instance.currentChallengeReplayData != null)
        {
            ReplayObject ghostReplayObject = ReplayObject.FromSavedReplayObject(GameManager.Instance.currentChallengeReplayData.toSavedReplayObject());
            ghostReplayObject.racerType = RacerType.Ghost;

            Vehicle ghostVehicle = GameManager.Instance.GetVehicleById(ghostReplayObject.vehicleId);
            if (ghostVehicle == null)
            {
                Debug.Log("vehicle yok");
                // An unknown vehicle id falls back to the default vehicle's ghost prefab.
                ghostVehicle = GameManager.Instance.GetDefaultVehicle();
            }

            GameObject ghost = Custom.CreateObject(ghostVehicle.ghostPrefab);
            ghost.transform.position = ghostReplayObject.snapshots[0].position;
            ghost.transform.rotation = ghostReplayObject.snapshots[0].rotation;

            ghostReplayer = ghost.GetComponent<ObjectReplayer>();
            ghostReplayer.PrepareReplay(ghostReplayObject);

            if (ghostReplayObject.vehicleStyle.Equals(VehiclePaintStyle.Color))
            {
                // A color index outside the vehicle's colors leaves the ghost unpainted.
                if (ghostVehicle.colors.Length > ghostReplayObject.vehicleStyleInd)
                {
                    SetVehicleStyle ghostStyle = ghost.GetComponent<SetVehicleStyle>(); //set style   
                    ghostStyle.SetColor(ghostVehicle.colors[ghostReplayObject.vehicleStyleInd].color, ghost.GetComponentInChildren<MeshRenderer>().sharedMaterial);
                }
            }
            else
            {
                SetVehicleStyle ghostStyle = ghost.GetComponent<SetVehicleStyle>(); //set style
                ghostStyle.SetStyle(ghost.GetComponentInChildren<MeshRenderer>().sharedMaterial);
            }

            // The radar marker is added one second after the ghost appears.
            Invoke("CreateGhostRadarObj", 1f);
        }
    }

    void CreateGhostRadarObj()
    {
        if (RadarUI.Instance != null)
            RadarUI.Instance.CreateRadarObj(ghostReplayer.transform);
    }

    /// <summary>
    /// Moves the car to the spawn point, stores it as the scene object, sets up the camera on it,
    /// and starts waypoint tracking at the spawn point's WaypointTrigger index, or at 0 without
    /// one. Each Initialize calls it, so every round starts from there.
    /// </summary>
    void RepositionPlayer()
    {
        Transform spawnPoint = CachedComponents.Instance.playerSpawnpoint;

        player.transform.position = spawnPoint.position;

        player.transform.rotation = spawnPoint.rotation;

        playerCarData.sceneObj = player;

        playerCarData.cameraSettings.Init(player.transform);

        WaypointTrigger trigger = spawnPoint.GetComponent<WaypointTrigger>();
        TrackingCarInfo currentCarInfo = player.GetComponent<TrackingCarInfo>();

        if (trigger != null)
        {
            currentCarInfo.latestWaypointInd = trigger.index;
            currentCarInfo.currentWaypointInd = trigger.index;
        }
        else
        {
            currentCarInfo.latestWaypointInd = 0;
            currentCarInfo.currentWaypointInd = 0;
        }
    }

    /// <summary>
    /// Ignored once the game is already over. Results are calculated and the UI is shown before the
    /// state changes, so ChangeLevelState still sees the previous state when it decides whether to
    /// request an ad.
    /// </summary>
    public void GameFinished()
    {
        if (levelState == LevelState.GameOver)
            return;
        playerInfo.GameOver();
        CalculateGameResults();
        results.completedMissionCount = gameOverResults.completedMissionCount;
        LevelUIs.Instance.GameOver();

        ChangeLevelState(LevelState.GameOver);
    }

    void Test()
    {
        playerInfo.SetPos(UnityEngine.Random.Range(1, 4));
        ChangeLevelState(LevelState.RoundFinished);
    }

    public void Crashed()
    {
        playerInfo.Crashed();
    }

    /// <summary>
    /// Side effects run while levelState still holds the old state. Several branches read it: Ready
    /// tells OnRoundReady whether this is a revive from Timeout, Started skips the start UI after a
    /// Timeout, BonusRoundFinished takes its timeout path, and GameOver skips the ad after a round
    /// end.
    /// </summary>
    public void ChangeLevelState(LevelState _state)
    {
        if (_state.Equals(LevelState.Initialize))
        {
            AdManager.Instance.RequestRewardedVideo();
            AdManager.Instance.RequestInterstitial();
            isDrifting = false;
            // The bonus decision is made at each Initialize from the rounds finished up to that
            // moment.
            isBonusStage = shouldStartBonusStage;

            AudioController.Instance.CrowdClapping(false);

            AudioController.Instance.DecreaseLevelSoundtrackVolume(false);

            RepositionPlayer();

            CachedComponents.Instance.OnRoundInit();

            // The enumerator is kept so that finishing the round can stop this exact poller.
            StartCoroutine(customUpdate = CustomUpdate());
        }
        else if (_state.Equals(LevelState.Ready))
        {
            AudioController.Instance.CrowdClapping(false);
            CachedComponents.Instance.OnRoundReady(levelState == LevelState.Timeout);

        }
        else if (_state.Equals(LevelState.Started))
        {
            AudioController.Instance.DecreaseLevelSoundtrackVolume(false);

            if (levelState != LevelState.Timeout)
                LevelUIs.Instance.GameStarted();

            CachedComponents.Instance.OnRoundStarted();
        }
        else if (_state.Equals(LevelState.Timeout))
        {
            AdManager.Instance.RequestRewardedVideo();
            CachedComponents.Instance.OnTimeOut();

        }
        else if (_state.Equals(LevelState.RoundFinished))
        {
            AdManager.Instance.RequestInterstitial();
            AudioController.Instance.RoundFinished(true);
            AudioController.Instance.DecreaseLevelSoundtrackVolume(true);
            AudioController.Instance.CrowdClapping(true);

            CachedComponents.Instance.OnRoundFinished();

            StopCoroutine(customUpdate);

            // Stops the poller, then plays the slow-motion round end and the results.
            StartCoroutine(RoundFinished());

        }
        else if (_state.Equals(LevelState.BonusRoundFinished))
        {
            AdManager.Instance.RequestInterstitial();

            StopCoroutine(customUpdate);

            if (levelState != LevelState.Timeout)
            {
                AudioController.Instance.RoundFinished(true);
                AudioController.Instance.DecreaseLevelSoundtrackVolume(true);
                AudioController.Instance.CrowdClapping(true);
                CachedComponents.Instance.OnBonusRoundFinished();
                StartCoroutine(BonusRoundFinished());
            }
            else
            {
                // A bonus stage that ran out of time skips the slow motion and shows its results
                // at once.
                AudioController.Instance.TimeUp(true);
                CachedComponents.Instance.ActivateBonusObj();
                playerInfo.IncreaseBonusRound();
                CalculateBonusResults();
                LevelUIs.Instance.BonusStageFinished();
            }
        }
        else if (_state == LevelState.GameOver)
        {
            // Round ends have already requested an interstitial, so a game over that follows them
            // does not request another.
            if (levelState != LevelState.RoundFinished && levelState != LevelState.BonusRoundFinished)
                AdManager.Instance.RequestInterstitial();
        }

        levelState = _state;
        // The broadcast reaches this class's own handler too, so while the component is enabled
        // the delegate has at least one subscriber.
        Delegates.OnLevelStateChanged(_state);
    }

    /// <summary>
    /// Runs at 0.6 time scale for 2 real seconds, then restores the speed, slows the car, counts
    /// the bonus round and calculates its results. The bonus objects and UI appear 0.9 s later.
    /// </summary>
    private IEnumerator BonusRoundFinished()
    {
        Time.timeScale = 0.6f;
        yield return StartCoroutine(Yielders.WaitForRealSeconds(2f));
        Time.timeScale = 1;
        CachedComponents.Instance.vehicleController.SlowDownCar(true);
        playerInfo.IncreaseBonusRound();
        CalculateBonusResults();

        yield return StartCoroutine(Yielders.WaitForRealSeconds(0.9f));
        CachedComponents.Instance.ActivateBonusObj();
        LevelUIs.Instance.BonusStageFinished();
    }

    private IEnumerator RoundFinished()
    {
        Time.timeScale = 0.6f;
        yield return StartCoroutine(Yielders.WaitForRealSeconds(2f));
        Time.timeScale = 1;
        CachedComponents.Instance.vehicleController.SlowDownCar(true);
        // The overtake combo is closed before the round results and the cup check are calculated.
        CachedComponents.Instance.playerTrackingInfo.OvertakeComboFinished();

        CalculateRoundResults();
        CachedComponents.Instance.CheckWonCup();
        yield return StartCoroutine(Yielders.WaitForRealSeconds(0.9f));

        LevelUIs.Instance.RoundFinished();
    }

    /// <summary>
    /// Guards against finishing the bonus round twice.
    /// </summary>
    void BonusRoundTimeout()
    {
        if (levelState == LevelState.BonusRoundFinished)
            return;

        ChangeLevelState(LevelState.BonusRoundFinished);
    }

    /// <summary>
    /// Builds three bonus nodes: objects collected, objects missed, and drift. For example, with
    /// dubCount 20 and bonusScore 14, 6 are missed. totalBonusPts is added to the game total across
    /// every bonus stage, while playedBonusLevels is overwritten.
    /// </summary>
    void CalculateBonusResults()
    {
        results.nodes = new List<ResultNode>();
        results.isHiScore = false;
        results.playedBonusLevels = playerInfo.bonusFinished;

        Func<int, string> format = Custom.ToStringFormat;

        ResultNode bonusNode = results.CalculatePts(ref results.bonusScore, ref results.bonusScorePts, playerInfo.bonusScore, GameManager.Instance.ptsPerBonusObj, "bonus_obj_name", format);
        ResultNode missedNode = results.CalculatePts(ref results.bonusMissedScore, ref results.bonusMissedScorePts, CachedComponents.Instance.dubCount - playerInfo.bonusScore, GameManager.Instance.ptsPerMissedBonus, "bonus_missed_obj_name", format);

        format = Custom.ToDriftScore;
        ResultNode driftNode = results.CalculatePts(ref results.driftScore, ref results.driftPts, Custom.ToInt32(playerInfo.GetDriftScore()), GameManager.Instance.ptsPerDrift, "DRIFT", format);

        results.totalBonusPts = results.driftPts + results.bonusScorePts + results.bonusMissedScorePts;

        gameOverResults.playedBonusLevels = results.playedBonusLevels;
        gameOverResults.totalBonusPts += results.totalBonusPts;


        // Any exception from the analytics call is swallowed, so it cannot stop the results flow.
        try
        {
            FirebaseManager.Instance.BonusRoundFinished(GameManager.Instance.currentGameMode.ToString(),
                                            GameManager.Instance.currentTrack.trackName, playerCar.vehicleId, gameOverResults.playedBonusLevels, playerInfo.bonusScore + results.bonusMissedScore + results.driftScore,
                                        playerCar.currentLevel, results.totalBonusPts);
        }
        catch { }
    }

    /// <summary>
    /// With roundFinished true, it calculates one normal round into results and merges each figure
    /// into gameOverResults through GameOverScore. With false (game over), it adds the game-over
    /// nodes from the totals gathered so far and then pays out money, records hi scores and updates
    /// statistics.
    /// </summary>
    void CalculateRoundResults(bool roundFinished = true)
    {
        bool gameOver = !roundFinished;
        results.nodes = new List<ResultNode>();
        gameOverResults.nodes = new List<ResultNode>();

        results.isHiScore = false;

        results.revives += playerInfo.revives;


        Func<int, string> format = Custom.ToExtendedTimeScore;
        ResultNode extendedTimeNode = results.CalculatePts(ref results.extendedTimeScore, ref results.extendedTimePts, playerInfo.roundExtendedTime, GameManager.Instance.ptsPerExtendedTime, "extended_time_text", format);
        if (roundFinished)
            gameOverResults.GameOverScore(ref gameOverResults.extendedTimeScore, ref gameOverResults.extendedTimePts, results.extendedTimeScore, results.extendedTimePts, extendedTimeNode, format);
        else
            gameOverResults.AddNode(ref gameOverResults.extendedTimeScore, ref gameOverResults.extendedTimePts, "extended_time_text", format);

        format = Custom.ToDriftScore;
        // Drift is calculated only outside a bonus stage. A game over during a bonus stage still
        // adds the game-wide drift node.
        if (!isBonusStage)
        {
            ResultNode driftNode = results.CalculatePts(ref results.driftScore, ref results.driftPts, playerInfo.roundDrift, GameManager.Instance.ptsPerDrift, "DRIFT", format);
            if (roundFinished)
                gameOverResults.GameOverScore(ref gameOverResults.driftScore, ref gameOverResults.driftPts, results.driftScore, results.driftPts, driftNode, format);
            else
                gameOverResults.AddNode(ref gameOverResults.driftScore, ref gameOverResults.driftPts, "DRIFT", format);

        }
        else if (gameOver == true)
        {
            gameOverResults.AddNode(ref gameOverResults.driftScore, ref gameOverResults.driftPts, "DRIFT", format);
        }

        // Distance is a running total taken from the tracking info and assigned, not added.
        results.distanceScore = playerInfo.GetTotalDistanceScore();
        gameOverResults.distanceScore = playerInfo.GetTotalDistanceScore();

        format = Custom.ToStringFormat;

        results.overtakeScore = playerInfo.roundOvertakeScore;
        results.overtakePts = playerInfo.roundOvertakePts;
        ResultNode overtakeNode = results.AddNode(ref results.overtakeScore, ref results.overtakePts, "OVERTAKE", format);
        if (roundFinished)
            gameOverResults.GameOverScore(ref gameOverResults.overtakeScore, ref gameOverResults.overtakePts, results.overtakeScore, results.overtakePts, overtakeNode, format);
        else
            gameOverResults.AddNode(ref gameOverResults.overtakeScore, ref gameOverResults.overtakePts, "OVERTAKE", format);

        int pos = playerInfo.roundPosition;
        results.positionScore = pos;

        format = Custom.ToPosScore;

        if (roundFinished)
        {
            // Points fall with position. For example, with 1000 points for first place, third
            // place gives 333.
            int posPts = Mathf.RoundToInt(GameManager.Instance.ptsForFirstPosition / pos);
            results.positionPts = posPts;
            ResultNode positionNode = results.AddNode(ref results.positionScore, ref results.positionPts, "POSITION", format);

            gameOverResults.SetBestPosition(pos);
            gameOverResults.positionPts += posPts;
        }
        else
        {

            // At game over, positionScore is filled only if no finished round has set it yet.
            if (gameOverResults.positionScore == 0)
                gameOverResults.positionScore = Custom.ToInt32(playerInfo.GetPosScore());

        }
        if (gameOver == true)
        {
            gameOverResults.AddNode(ref gameOverResults.positionScore, ref gameOverResults.positionPts, "POSITION", format);
        }

        format = Custom.ToStringFormat;
        if (roundFinished)
        {
            // One round is counted through CalculatePts, and the node's displayed score is then
            // replaced by the total of finished rounds.
            ResultNode roundsNode = results.CalculatePts(ref results.rounds, ref results.roundsPts, 1, GameManager.Instance.ptsPerRoundFinished, "ROUND BONUS", format);
            roundsNode.score = playerInfo.GetFinishedRounds().ToString();
            gameOverResults.roundsPts += results.roundsPts;
        }
        else
        {
            gameOverResults.rounds = playerInfo.GetFinishedRounds();
            gameOverResults.AddNode(ref gameOverResults.rounds, ref gameOverResults.roundsPts, "round_finished_bonus", format);
        }


        if (roundFinished)
        {
            results.wonCup = false;

            // Places 1 to 3 add a gold, silver or bronze cup to both the round and the game
            // results. Any other place wins no cup.
            if (results.positionScore == 1)
            {
                results.cups.Add(CupType.Gold);
                gameOverResults.cups.Add(CupType.Gold);
                results.wonCup = true;
            }
            else if (results.positionScore == 2)
            {
                results.cups.Add(CupType.Silver);
                gameOverResults.cups.Add(CupType.Silver);
                results.wonCup = true;
            }
            else if (results.positionScore == 3)
            {
                results.cups.Add(CupType.Bronz);
                gameOverResults.cups.Add(CupType.Bronz);
                results.wonCup = true;
            }

            results.TotalPts();

            // Each call evaluates only the RoundFinish conditions whose Parameter matches.
            CheckAchievement(AchievementCheckTime.RoundFinish, Parameter.Cups, results.totalCups);
            CheckAchievement(AchievementCheckTime.RoundFinish, Parameter.GoldCup, results.totalGoldCups);
            CheckAchievement(AchievementCheckTime.RoundFinish, Parameter.SilverCup, results.totalSilverCups);
            CheckAchievement(AchievementCheckTime.RoundFinish, Parameter.BronzeCup, results.totalBronzeCups);
            CheckAchievement(AchievementCheckTime.RoundFinish, Parameter.TotalDrift, results.driftScore);
            CheckAchievement(AchievementCheckTime.RoundFinish, Parameter.FinishedRounds, results.rounds + 1);
            CheckAchievement(AchievementCheckTime.RoundFinish, Parameter.Revive, results.revives);
            CheckAchievement(AchievementCheckTime.RoundFinish, Parameter.CurrentRound, results.rounds);
            CheckAchievement(AchievementCheckTime.RoundFinish, Parameter.ExtendedTime, results.extendedTimeScore);
            CheckAchievement(AchievementCheckTime.RoundFinish, Parameter.Distance, results.distanceScore);
        }

        if (gameOver == true)
        {
            // Game-over order: add the bonus node, total the points, convert them to money at
            // moneyPerPts, credit the money, record hi scores, then replace results with a copy of
            // the game totals and store it in the statistics.
            gameOverResults.playedBonusLevels = playerInfo.bonusFinished;
            gameOverResults.AddNode(ref gameOverResults.playedBonusLevels, ref gameOverResults.totalBonusPts, "bonus_stage_title", format);
            gameOverResults.TotalPts();
            gameOverResults.Pts2Money(GameManager.Instance.moneyPerPts);
            GameManager.Instance.UpdateMoney(gameOverResults.totalMoney, PriceType.Money, Operation.Add);
            gameOverResults.isHiScore = CalculateHiScores();
            results = new LevelResults(gameOverResults);
            GameManager.Instance.UpdateStatics(GameManager.Instance.currentGameMode, GameManager.Instance.currentTrack.sceneName, results);

            // These checks read the lifetime statistics for the current mode across all tracks,
            // after UpdateStatics has added this game.
            CheckAchievement(AchievementCheckTime.GameOver, Parameter.Cups, GameManager.Instance.statics.GetTotalCups(GameManager.Instance.currentGameMode, string.Empty));
            CheckAchievement(AchievementCheckTime.GameOver, Parameter.Distance, GameManager.Instance.statics.GetTotalDistance(GameManager.Instance.currentGameMode, string.Empty));
            CheckAchievement(AchievementCheckTime.GameOver, Parameter.RuntimeDistance, playerInfo.distance);
            CheckAchievement(AchievementCheckTime.GameOver, Parameter.Overtake, GameManager.Instance.statics.GetTotalOvertake(GameManager.Instance.currentGameMode, string.Empty));

            try
            {
                FirebaseManager.Instance.GameOver(GameManager.Instance.currentGameMode.ToString(),
                                                GameManager.Instance.currentTrack.trackName, playerCar.vehicleId, gameOverResults.rounds, gameOverResults.distanceScore,
                                            playerCar.currentLevel, gameOverResults.totalMoney);
            }
            catch { }
        }
        else
        {
            // The round-finished path reports the round's figures to analytics, and exceptions are
            // swallowed here as well.
            try
            {
                FirebaseManager.Instance.RoundFinished(GameManager.Instance.currentGameMode.ToString(),
                                                GameManager.Instance.currentTrack.trackName, playerCar.vehicleId,
                                            results.rounds, results.distanceScore, playerCar.currentLevel, results.totalPts);
            }
            catch { }
        }
    }

    void CalculateGameResults()
    {
        CalculateRoundResults(false);
    }

    /// <summary>
    /// Maps a score type to its game-total field. Other types give 0, which CalculateHiScores
    /// treats as no record when none is stored.
    /// </summary>
    long GetScoreTypeResult(ScoreType m_scoreType)
    {
        switch (m_scoreType)
        {
            case ScoreType.Distance:
                return gameOverResults.distanceScore;
            case ScoreType.Drift:
                return gameOverResults.driftScore;
            case ScoreType.Overtake:
                return gameOverResults.overtakeScore;
            case ScoreType.TimeTrial:
                return gameOverResults.timeScore;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Returns false without touching records when the main mission is SinglePlayer. Every
    /// ScoreType value is checked against the stored record and saved when beaten. Only the
    /// Distance type sets the returned flag and submits to a leaderboard, looked up with the
    /// current mode and track. Local hi scores are saved once after the loop.
    /// </summary>
    bool CalculateHiScores()
    {
        if (playerInfo.mainMission.missionType == MissionType.SinglePlayer)
            return false;

        ScoreType type = ScoreType.Distance;

        bool isHiScore = false;

        for (int i = 0; i < Enum.GetNames(typeof(ScoreType)).Length; i++)
        {
            ScoreType scoreType = (ScoreType)Enum.GetValues(typeof(ScoreType)).GetValue(i);

            bool hasRecord = false;

            UserHiScore hi = GameManager.Instance.GetUserHiScore(GameManager.Instance.levelTrackName, scoreType);

            long score = GetScoreTypeResult(scoreType);

            // With no stored record, any positive score becomes the first record.
            if (hi == null)
            {
                hasRecord = (score > 0);
                if (hasRecord)
                {
                    GameManager.Instance.AddHiScore(GameManager.Instance.levelTrackName, scoreType, score);
                }
            }
            else
            {
                if (scoreType.Equals(ScoreType.TimeTrial))
                {
                    // TimeTrial counts lower as better but must be positive. For example, with a
                    // stored 95, a score of 90 is a record and 0 is not. Other types need a
                    // strictly higher score.
                    hasRecord = (score > 0 && score < hi.score);

                }
                else
                {
                    hasRecord = (score > hi.score);
                }
                if(hasRecord)
                {
                    hi.score = score;
                    GameManager.Instance.UpdateHiScore(hi);
                
                }
            }

            if (scoreType == type && hasRecord)
            {
                isHiScore = true;

                Type mode = null;
                string trackName = string.Empty;
                if (!scoreType.Equals(ScoreType.Overtake) && !scoreType.Equals(ScoreType.Drift))
                {
                    mode = GameManager.Instance.currentGameMode;

                    trackName = GameManager.Instance.levelTrackName;
                }
                Leaderboard board = GameManager.Instance.SelectLeaderboard(mode, scoreType, trackName);
                if (board != null)
                {
                    GameManager.Instance.gameServices.SubmitScore(score, board.leaderboardId);
                }
            }
        }

        GameManager.Instance.SaveLocalHiScores();

        return isHiScore;
    }

    /// <summary>
    /// The game's total distance, converted through Custom.ToUInt32.
    /// </summary>
    public long GetLevelScore()
    {
        return Custom.ToUInt32(gameOverResults.distanceScore);
    }

    /// <summary>
    /// A rewarded video that will show allows continuing for free. Otherwise the player must be
    /// able to afford the try-again price for the current state.
    /// </summary>
    private bool canContinuePlaying
    {
        get
        {
            if (AdManager.Instance.willShowRewardedVideo)
                return true;

            PriceGroup group = CalculateTryAgainPrice();
            return GameManager.Instance.finance.HasAmount(group.type, group.amount);
        }
    }

    // The running poller, so that a finished round stops it before the next round starts another.
    private IEnumerator customUpdate;

    /// <summary>
    /// After a one-second wait it polls every frame. In Timeout it waits until the car is below
    /// speed 1, locks the inputs, waits one more second and stops the car. A bonus stage then ends
    /// its round, a survival mission offers a continue if one is affordable, and any other case
    /// ends the game. Reaching GameOver also ends the poller.
    /// </summary>
    IEnumerator CustomUpdate()
    {
        yield return Yielders.Get(1f);
        bool finished = false;

        while (true)
        {
            if (finished)
                yield break;

            if (levelState.Equals(LevelState.Timeout))
            {
                if (CachedComponents.Instance.vehicleController.currentVelocityMagnitude < 1)
                {
                    finished = true;
                    CachedComponents.Instance.vehicleController.LockInputs(true);

                    yield return Yielders.Get(1f);

                    CachedComponents.Instance.vehicleController.StopVehicle(true);
                    CachedComponents.Instance.playerTrackingInfo.OvertakeComboFinished();

                    if (isBonusStage)
                    {
                        BonusRoundTimeout();
                        StopCoroutine(CustomUpdate());
                        yield break;
                    }

                    if (GameManager.Instance.HasSurvivalMission())
                    {
                        if (canContinuePlaying)
                        {
                            LevelUIs.Instance.TimeUp();
                        }
                        else
                        {
                            GameFinished();
                        }
                    }
                    else
                    {
                        GameFinished();
                    }

                    StopCoroutine(CustomUpdate());
                    yield break;
                }
                else
                {
                    yield return null;
                }
            }
            else if (levelState.Equals(LevelState.GameOver))
            {
                finished = true;
                StopCoroutine(CustomUpdate());
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Falls back to a paid continue. If the player cannot afford it, the game ends instead.
    /// </summary>
    public void SwitchContinueToPayable()
    {
        Debug.Log("SwitchContinueToPayable");
        PriceGroup group = CalculateTryAgainPrice();
        bool hasMoney = GameManager.Instance.finance.HasAmount(group.type, group.amount);
        if (!hasMoney)
        {
            GameFinished();
        }
        else
        {
            LevelUIs.Instance.ChangeTryAgainPurchaseMode();
        }
    }

    /// <summary>
    /// The extra time is worked out while the state is still Timeout, so it uses the first
    /// per-waypoint entry plus maxAccelTime. The Ready state then tells OnRoundReady that this is a
    /// revive, and a new poller starts because the old one has already exited.
    /// </summary>
    public void ContinueGame()
    {
        float time = CalculateSurvivalExtraTime();
        playerInfo.Revive(time);
        CachedComponents.Instance.vehicleRefresh.PlayerRefresh();
        ChangeLevelState(LevelState.Ready);
        LevelUIs.Instance.ShowCounter();
        StartCoroutine(customUpdate = CustomUpdate());
    }

    /// <summary>
    /// Ends the game if the price cannot be paid. A survival mission continues in place and reports
    /// the revive. ChallengedMode reloads the game.
    /// </summary>
    public void TryAgain()
    {
        PriceGroup priceGroup = CalculateTryAgainPrice();
        if (!GameManager.Instance.finance.HasAmount(priceGroup.type, priceGroup.amount))
        {
            GameFinished();
            return;
        }

        // Money is taken before the mode branch. In a mode that is neither survival nor
        // ChallengedMode, it is deducted with nothing else happening.
        GameManager.Instance.UpdateMoney(priceGroup.amount, priceGroup.type, Operation.Sub);
        if (GameManager.Instance.HasSurvivalMission())
        {
            ContinueGame();
            try
            {
                FirebaseManager.Instance.Revive(GameManager.Instance.currentGameMode.ToString(), GameManager.Instance.currentTrack.trackName.ToString(),
               playerCar.vehicleId, playerCar.currentLevel, priceGroup.amount, playerInfo.GetCurrentRound());

            }
            catch { }
        }
        else if (gameMode.Equals(typeof(ChallengedMode)))
        {
            GameManager.Instance.LoadGame();
        }

    }

    /// <summary>
    /// Gives the player the same extra time that a continue would give at this point. Showing it in
    /// the UI is optional.
    /// </summary>
    public void PassCheckpoint(bool showTime = true)
    {
        float time = CalculateSurvivalExtraTime();
        playerInfo.PassCheckpoint(time);
        if (showTime)
            LevelUIs.Instance.PassCheckpoint(time);
    }

    /// <summary>
    /// Survival during Timeout costs ceil(seconds × waypointTimePrice) money; for example, 6 s at
    /// 2.5 gives 15. ChallengedMode at GameOver costs the fixed try-again price. Any other case
    /// returns the new PriceGroup with nothing set.
    /// </summary>
    public PriceGroup CalculateTryAgainPrice()
    {
        PriceGroup group = new PriceGroup();
        if (levelState.Equals(LevelState.Timeout) && GameManager.Instance.HasSurvivalMission())
        {
            float time = CalculateSurvivalExtraTime();
            group.amount = Mathf.CeilToInt(time * GameManager.Instance.waypointTimePrice);
            group.type = PriceType.Money;
        }
        else if (levelState.Equals(LevelState.GameOver) && gameMode.Equals(typeof(ChallengedMode)))
        {
            group.amount = GameManager.Instance.tryAgainPrice;
            group.type = GameManager.Instance.tryAgainPriceType;

        }
        return group;
    }

    /// <summary>
    /// Seconds granted = waypoints to the next checkpoint × time per waypoint, with a minimum of 6.
    /// For example, outside Timeout with 1 finished round, entries [3, 2] and roundSureYuzdesi 1.5:
    /// 2 × 1.5 = 3 s per waypoint, and 4 waypoints give 12. In Timeout with 0 waypoints: 3 × 1.5 =
    /// 4.5, × 2 = 9, plus maxAccelTime 2 gives 11.
    /// </summary>
    public float CalculateSurvivalExtraTime()
    {
        CheckpointTrigger checkpoint = CachedComponents.Instance.GetCurrentCheckpoint();
        int round = playerInfo.GetFinishedRounds();
        int roundMax = round;
        // Timeout always uses the first entry. Otherwise a round past the end of the list uses the
        // last entry.
        if (levelState == LevelState.Timeout)
            roundMax = 0;
        else if (maxTimePerWaypoint.Count <= round)
            roundMax = maxTimePerWaypoint.Count - 1;

        float maxTimeForWaypoint = maxTimePerWaypoint[roundMax] * checkpoint.roundSureYuzdesi;
        // A non-positive time per waypoint is raised to 1 second.
        if (maxTimeForWaypoint <= 0)
            maxTimeForWaypoint = 1;
        float maxTimeForAcceleration = maxAccelTime;

        int nextCheckpointWaypointInd = CachedComponents.Instance.GetNextCheckpointWaypointInd();
        int waypointWillPass = 0;

        if (GameManager.Instance.isLoopTrack)
        {
            if (nextCheckpointWaypointInd < playerInfo.currentWaypointInd)
            {
                // Wrap-around count on a loop track. For example, with 20 waypoints, current 18
                // and next checkpoint 3, this gives (20-18)+3 = 5: 19, 0, 1, 2 and 3.
                waypointWillPass = (CachedComponents.Instance.waypoints.Length - playerInfo.currentWaypointInd) + nextCheckpointWaypointInd;
            }
            else
            {
                // On a loop track where the checkpoint is ahead, this is the plain forward
                // difference.
                waypointWillPass = nextCheckpointWaypointInd - playerInfo.currentWaypointInd;
            }
        }
        else
        {
            // On an open track the distance counts in either direction.
            waypointWillPass = Mathf.Abs(nextCheckpointWaypointInd - playerInfo.currentWaypointInd);
        }

        // A zero or negative count is treated as 2 waypoints.
        if (waypointWillPass <= 0)
            waypointWillPass = 2;

        float survivalPointSure = waypointWillPass * maxTimeForWaypoint;

        if (levelState == LevelState.Timeout)
        {
            survivalPointSure += maxTimeForAcceleration;
        }

        // The result is never less than 6 seconds.
        if (survivalPointSure < 6f)
        {
            survivalPointSure = 6f;
        }

        return survivalPointSure;
    }

    /// <summary>
    /// Lets other code enter Initialize again, which places the player back on the spawn point and
    /// starts a new poller.
    /// </summary>
    public void InitializeLevelAction()
    {
        ChangeLevelState(LevelState.Initialize);
    }
}
