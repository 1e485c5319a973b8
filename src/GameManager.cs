/*
 * Keeps one persistent game object that holds and changes the player's options, money, vehicles,
 * tracks, career progress, high scores and challenge results, all held in state this class
 * inherits. Awake runs the inherited settings, game and user initialisers in that order, copies
 * the achievement database and only then sets isReady. Start applies screen defaults and starts
 * the game services login. OnEnable subscribes to the static Delegates events and replays stored
 * option values through them; most option changes write one field and save it locally at once.
 * Game starts choose a mode, build game data through inherited Create methods, then LoadGame loads
 * levelTrackName asynchronously, often after a delay.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Prime31;

/// <summary>
/// Options, finance, vehicleInventory, userEvents, userHiScores and the challenge fields are
/// inherited, and each change here is followed by the matching inherited SaveLocal call.
/// </summary>
public class GameManager : UserBase
{
	/// <summary>
	/// Set by the first Awake to run; any later copy destroys itself, so static callers always
	/// reach the surviving object.
	/// </summary>
	public static GameManager Instance;

	public static bool isRaced = false;

	public static string cachedSeasonId; 

	/// <summary>
	/// Stays false until every initialiser in Awake has run and the achievements list has been
	/// built.
	/// </summary>
	[HideInInspector]
	public bool isReady = false;

	/// <summary>
	/// Static, so it outlives scene loads; StartRegularGame replaces it with an empty list before a
	/// track loads.
	/// </summary>
	public static List<MenuWindow> menuHistory = new List<MenuWindow>();

	[HideInInspector]
	public List<Achievement> achievements = new List<Achievement>();

	/// <summary>
	/// Written only by OnGamePaused. OnApplicationFocus reads it so that regaining focus does not
	/// resume a game the player paused.
	/// </summary>
	private bool isPaused = false;

	private void Awake()
	{
		isReady = false;
		// Resets any frozen time scale, for example one left at 0 by OnApplicationFocus, before
		// anything else runs.
		Time.timeScale = 1f;
		// A second GameManager brought in by a later scene load is destroyed before it can
		// overwrite Instance or run the initialisers again.
		if(Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		
		DontDestroyOnLoad(gameObject);
		
		// The three inherited initialisers run in this fixed order, and achievementsDB is read
		// only after all of them.
		OnGameSettingsAwake();
		OnGameBaseAwake();
		OnUserBaseAwake();
		
		achievements = new List<Achievement>(achievementsDB.achievements);
		
		isReady = true;
	}
	
	private void Start()
	{
		// Runs after Awake, so SetScreenResolution reads options after the inherited initialisers
		// have run.
		SetDefaultOptions();
		// When a login result is raised on Delegates.OnServiceLoggedIn, OnServiceLoggedIn below
		// handles it and passes readiness on.
		Login(SocialMediaName.GameServices);
	}

	private void OnEnable()
	{
		OnUserBaseEnabled();
		AttachGameListeners();
	}
	
	private void OnDisable()
	{
		OnUserBaseDisabled();
		DetachGameListeners();
	}

	/// <summary>
	/// Repeats the OnDisable cleanup; removing a C# delegate that is not subscribed does nothing,
	/// so calling it twice does no harm.
	/// </summary>
	private void OnDestroy()
	{
		OnUserBaseDisabled();
		DetachGameListeners();
	}
	
	private void AttachGameListeners()
	{
		Delegates.OnSoundtrackStateChanged += OnSoundtrackStateChanged;
		Delegates.OnSoundFxStateChanged += OnSoundFxStateChanged;
		Delegates.OnVolumeChanged += OnVolumeChanged;
		Delegates.OnCameraColorChanged += OnCameraColorChanged;
		Delegates.OnUISoundStateChanged += OnUISoundChanged;
		Delegates.OnServiceLoggedIn += OnServiceLoggedIn;
		Delegates.OnCameraDOFChanged += OnCameraDOFChanged;
		
		// These three events are non-null because this object has just subscribed to them. Raising
		// them pushes the stored music, volume and UI sound values to every listener, including
		// the handlers here, which save them again.
		Delegates.OnSoundtrackStateChanged(options.music);
		Delegates.OnVolumeChanged(options.volume);
		Delegates.OnUISoundStateChanged(options.uiSound);

		// Subscribed after the replay above, so it is not invoked during OnEnable.
		Delegates.OnGamePaused += OnGamePaused;
	}
	
	private void DetachGameListeners()
	{
		Delegates.OnSoundtrackStateChanged -= OnSoundtrackStateChanged;
		Delegates.OnSoundFxStateChanged -= OnSoundFxStateChanged;
		Delegates.OnUISoundStateChanged -= OnUISoundChanged;
		Delegates.OnVolumeChanged -= OnVolumeChanged;
		Delegates.OnCameraColorChanged -= OnCameraColorChanged;
		Delegates.OnServiceLoggedIn -= OnServiceLoggedIn;
		Delegates.OnCameraDOFChanged -= OnCameraDOFChanged;

		Delegates.OnGamePaused -= OnGamePaused;
	}
	
	private void OnCameraDOFChanged(bool _active)
	{
		options.dof = _active;
		SaveLocalOptions();
	}
	
	private void OnUISoundChanged(bool active)
	{
		// Turning UI sound off sets NGUI volume to 0.001 rather than 0. Turning it on restores
		// options.volume.
		if(active == false)
		{
			NGUITools.soundVolume = 0.001f;
		}
		else
		{
			NGUITools.soundVolume = options.volume;
		}
		options.uiSound = active;
		SaveLocalOptions();
	}
	
	private void OnSoundFxStateChanged(bool active)
	{
		options.soundFx = active;
		SaveLocalOptions();
	}
	
	private void OnSoundtrackStateChanged(bool val)
	{
		options.music = val;
		SaveLocalOptions();
	}
	
	private void OnVolumeChanged(float val)
	{
		options.volume = val;
		// Applies the new volume to NGUI sound directly, without checking options.uiSound.
		NGUITools.soundVolume = options.volume;
		SaveLocalOptions();
	}
	
	// ####################################### GAME SERVICES #####################################################
	
	void OnServiceLoggedIn(SocialMediaName media,bool success)
	{
		// Reports ready only when the login succeeded and the achievement list from game services
		// has at least one entry. The null check covers the case where nothing has subscribed.
		if(Delegates.OnGameServicesReady != null)
		{
			Delegates.OnGameServicesReady(success && gameServices.allAchievements.Count>0);
		}
	}
	
	public bool PrepareGameServices()
	{
		// Returns false and starts a login when the player is not logged in, so the caller has to
		// try again once the login finishes.
		if(IsGsLoggedIn() == false)
		{
			Login(SocialMediaName.GameServices);
			return false;
		}
		return true;
	}
	
	public void ShowLeaderboard(string leaderboardId)
	{
		// A null or empty id does nothing. Without a login, the login and the leaderboard display
		// are asked for in one call.
		if(!string.IsNullOrEmpty(leaderboardId))
		{
			if (IsGsLoggedIn() == false)
				social.gameServices.LoginAndShowLeaderboard(leaderboardId);
			else
				social.gameServices.ShowLeaderboardUI(leaderboardId);
		}
	}
	
	public Leaderboard GetLeaderboardById(string _leaderboardId)
	{
		// Linear search by exact id match; returns null when no leaderboard has that id.
		foreach(Leaderboard leaderboard in leaderboards)
		{
			if(leaderboard.leaderboardId.Equals(_leaderboardId))
				return leaderboard;
		}
		return null;
	}
	
	public void GS_RetrieveScores(string _leaderboardId, bool _friendsOnly)
	{
		// The requested id and the friends flag are stored on gameServices before the cache check
		// below.
		gameServices.currentLeaderboardId = _leaderboardId;
		gameServices.getOnlyFriends = _friendsOnly;
		
		// Only iPhone, Android and tvOS players fetch scores; every other platform at once reports
		// OnLeaderboardLoaded(false). A non-empty cached list reports true without fetching again.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.tvOS)
		{
			if(gameServices.GetLeaderboardCurrentUsers().Count>0)
			{
				Custom.DebugLog("skorlar daha önce yüklenmişti: "+_leaderboardId + " social?" + _friendsOnly);
				Delegates.OnLeaderboardLoaded(true);
			} else {
				Custom.DebugLog("skorlar yeniden çekilecek: "+_leaderboardId + " " + _friendsOnly);
				gameServices.RetrieveScores(_leaderboardId, _friendsOnly);
			}
		} else {
			Delegates.OnLeaderboardLoaded(false);
		}
	}
	
	public List<LeaderboardUser> leaderboardUsers
	{
		get
		{
			return gameServices.GetLeaderboardCurrentUsers();	
		}
	}
	
	public void ResetLeaderboardScores()
	{
		// Replaces both score dictionaries with new empty ones.
		gameServices.allScores = new Dictionary<string, List<LeaderboardUser>>();
		gameServices.friendScores = new Dictionary<string, List<LeaderboardUser>>();
	}
	
	public Leaderboard SelectLeaderboard(Type _mode, ScoreType _scoreType, string _sceneName="")
	{
		// A null mode searches for leaderboards whose mode is the empty string. Otherwise
		// Type.ToString gives the full type name, so typeof(Rally) with no namespace matches a
		// mode of "Rally". The scene name defaults to "", which matches entries with no scene.
		string mode=string.Empty;
		if(_mode!=null)
			mode = _mode.ToString();
		
		foreach(Leaderboard _leaderboard in leaderboards)
		{
			if(_leaderboard.mode.Equals(mode) && _leaderboard.scoreType.Equals(_scoreType) && _leaderboard.sceneName.Equals(_sceneName))
			{
				return _leaderboard;
			}
		}
		return null;
	}
	
	public Achievement FindAchievement(string _id)
	{
		foreach(Achievement _achievement in achievements)
		{
			if(_achievement.achievementId == _id)
			{
				return _achievement;
			}
		}
		return null;
	}

	public void CompleteAchievement( string identifier, bool showBanner = true )
	{
		// Completing the same id twice does nothing, and an id that is not in achievements is
		// ignored. The order is: mark it completed, play the unlock sound, record and save it
		// locally, then submit it. showBanner is only written to the log.
		if( userAchievements.Contains( identifier ) )
			return;
		
		Achievement _achievement = FindAchievement(identifier);
		if( _achievement == null )
			return;

		_achievement.completed = true;
		AudioController.Instance.AchievementUnlocked( true );
		
		Custom.DebugLog( "GAME MANAGER: CompleteAchievement ("+identifier+", "+showBanner+")", Custom.DebugType.GameServices );
		userAchievements.Add( identifier );
		SaveLocalAchievements();
		
		SubmitCompleteAchievement( identifier );
	}
	
	void SubmitCompleteAchievement( string identifier )
	{
		// Submits only while logged in; otherwise the id stays in userAchievements only.
		if( gameServices.IsUserLoggedIn() )
		{
			Custom.DebugLog( "GAME MANAGER: SubmitCompleteAchievement ("+identifier+")", Custom.DebugType.GameServices );
			gameServices.CompleteAchievement( identifier, true );
		}
	}
	
	public string GetChallengerName(long clientId)
	{
		// Returns the display name of the friend with a matching clientId, or an empty string when
		// no friend matches.
		for(int i=0; i<friends.Count; i++)
		{
			if(friends[i].clientId==clientId)
				return friends[i].displayName;
		}
		return string.Empty;
	}
	
	public void AddChallengedUsers(List<long> userIds)
	{
		StartCoroutine(SendChallengerResult(userIds));
	}

	/// <summary>
	/// Each of these four returns false.
	/// </summary>
	public bool IsPlayerWinner() { return false; }
	public bool IsPlayerLoser() { return false; }
	public bool IsChallengeDraw() { return false; }
	public bool IsChallengerGame() { return false; }

	public void ReplayChallenge(string m_challengeId)
	{
		ChallengerGame _challenge = new ChallengerGame();

		// An unknown challenge id returns silently, before any loading overlay is shown.
		if (challengerGames.ContainsKey(m_challengeId))
			_challenge = challengerGames[m_challengeId];
		else
			return;

		if (Delegates.OnSomethingLoading != null)
			Delegates.OnSomethingLoading(true, "LOADING", string.Empty, 1f, false, 5f);
		
		// The loading overlay above is already showing when the replay is looked up. LoadGame is
		// then called with showLoading false after a 1 second delay.
		ReplayData replayData = GetChallengeReplay(m_challengeId);
		
		if(replayData == null)
		{
			TopMsgUI.Instance.Message(TopMsgType.Error, "replay_not_found", "no_replays_msg");
			return;
		}
		
		CreateReplayGame(_challenge, replayData);
		
		LoadGame(1,false);
	}
		
	public void StartGameSchedule(float waitTime = 3.0f)
	{
		// After waitTime seconds, StartGameCo starts the first track of the current mode with no
		// loading overlay.
		StartCoroutine(StartGameCo(waitTime));
	}

	private IEnumerator StartGameCo(float waitTime)
	{
		yield return Yielders.Get(waitTime);
		StartGame(currentModeCore.trackInfos[0].trackObj.m_track, false);
	}
	
	public void StartGame(Track _track, bool showLoading = true)
	{
		// ChallengerMode goes to StartChallengerGame, and Offroad, Rally and Asphalt go to
		// StartRegularGame. Any other mode type does nothing, and a null mode only logs.
		if(currentModeCore != null)
		{
			Type modeType = currentModeCore.modeType.Type;

			if(modeType.Equals(typeof(ChallengerMode)))
				StartChallengerGame(_track);

			if(modeType.Equals(typeof(Offroad)))
				StartRegularGame(_track, showLoading);

			if(modeType.Equals(typeof(Rally)))
				StartRegularGame(_track, showLoading);
				
			if(modeType.Equals(typeof(Asphalt)))
				StartRegularGame(_track, showLoading);
		}
		else
		{
			Debug.Log("Mod seçilmedi");
		}
	}

	private void StartRegularGame(Track _track, bool showLoading = true)
	{		
		menuHistory = new List<MenuWindow>();
		CreateNewRegularGame(_track);
		
		// Loads the track after 0.6 seconds, but only if isGameReady is true after
		// CreateNewRegularGame.
		if(isGameReady)
			LoadGame(0.6f, showLoading);		
	}
	
	public bool HasChallengerGameLimit()
	{
		// Returns true while the player can create another challenge, and false with an info
		// message at or above the limit. For example, a limit of 5 with 5 stored games gives
		// false.
		if(challengerGames.Count >= challengerGamesLimit)
		{
			TopMsgUI.Instance.Message(TopMsgType.Info, "challenger_game_limit_title", "challenger_game_limit_msg");
			return false;
		}

		return true;
	}
	
	public void StartChallengerGame(Track _track)
	{
		// A scene that is not in tracksByName returns before any game data is created.
		if(!tracksByName.ContainsKey(_track.sceneName))
		{
			Debug.Log("Sahne bulunamadi: "+_track.sceneName);
			return;
		}
		
		if(HasChallengerGameLimit())
		{
			// A challenger game is a one-lap time trial with no AI, no countdown and a target
			// score of 0, stored with the equipped vehicle's id and level.
			Mission mission = new Mission();
			mission.missionType = MissionType.TimeTrial;
			mission.targetScore = 0;
			
			LevelValues levelValues = new LevelValues();
			levelValues.track = _track.sceneName;
			levelValues.countDownTimer = 0.0f;
			levelValues.aiCount = 0;
			levelValues.laps = 1;
			
			UserVehicle _vehicle = GetUserCurrentVehicle();
			
			ChallengerGame challengerGame = new ChallengerGame(mission, levelValues, _vehicle.vehicleId, _vehicle.currentLevel);
			CreateChallengerGame(challengerGame);
			
			// Leaves the current menu window before the track load that follows 0.6 seconds later.
			if(MenuManager.Instance != null)
				MenuManager.Instance.GoBack();
			
			LoadGame(0.6f);
		}
	}
	
	public bool StartChallengedGame(ChallengedGame _game, SavedReplayObject _replayObj = null)
	{
		// Returns true once a track load is scheduled. It returns false for an unknown track, a
		// missing mission, a challenger score of 0, a missing replay, or any exception, which is
		// caught and logged.
		try
		{
			if(!tracksByName.ContainsKey(_game.challenger_result.level_values.track))
			{
				Custom.DebugLog("Sahne bulunamadi: "+_game.challenger_result.level_values.track);
				return false;
			}
			
			if(_game.challenger_result.mission == null || _game.GetChallengerScore() == 0)
			{
				return false;
			}
			
			ChallengedGame challengedGame = new ChallengedGame(_game);
			
			// A result already stored for this server_id is reused. Otherwise a new one is added
			// with the challenged score at 0 and winner_id at 0, filled with both players' names,
			// scores and vehicles.
			ChallengeResult _result = FindChallengeResult(challengedGame.server_id);
			
			if(_result == null)
			{
				_result = new ChallengeResult();
				_result.server_id = challengedGame.server_id;
				_result.challenger_id = challengedGame.friend.clientId;
				_result.challenger_score = challengedGame.GetChallengerScore();
				_result.challenger_name = challengedGame.friend.displayName;
				_result.challenged_id = clientId;
				_result.challenged_score = 0;
				_result.challenged_name = profile.display_name;
				_result.winner_id = 0;
				_result.track_name = challengedGame.GetTrack();
				
				_result.challenger_vehicle = challengedGame.GetChallengerVehicleId();
				_result.challenger_vehicle_level = challengedGame.GetChallengerVehicleLevel();
				
				_result.challenged_vehicle = GetUserCurrentVehicle().vehicleId;
				_result.challenged_vehicle_level = GetUserCurrentVehicle().currentLevel;
				
				challengeResults.Add(_result);				
			}
			
			// A passed saved replay is converted and used. Without one, the replay is looked up by
			// the game's server_id, and the start is abandoned if none exists.
			if(_replayObj == null)
			{
				ReplayData replayData = Instance.GetChallengeReplay(_game.server_id.ToString());
				if(replayData != null)
					CreateChallengedGame(challengedGame, replayData, _result);
				else
				{
					Debug.Log("replay data yok");
					return false;
				}
			}
			else
			{
				CreateChallengedGame(challengedGame, _replayObj.toReplayData(), _result);
			}
			
			SaveLocalChallengeResults();

			// The mode is switched to ChallengedMode only after the challenged game has been
			// created.
			if(currentModeCore!=null)		
				currentModeCore.modeType = typeof(ChallengedMode);
	
			if(MenuManager.Instance != null)
				MenuManager.Instance.GoToChallenges();
			
			// If something listens for OnChallengeStarted, the track loads after 4 seconds with no
			// overlay. Otherwise it loads after 1 second with the overlay.
			if(Delegates.OnChallengeStarted != null)
			{
				Delegates.OnChallengeStarted();
				LoadGame(4, false);
			} else {
				LoadGame(1);
			}

			return true;
		}
		catch(Exception e)
		{
			Custom.DebugLog("HATA: " + e.Message);
			return false;
		}
	}
	
// ############## Career ###############
	
	public int GetCompletedEventsCount(string _seasonId)
	{
		// Counts the UserEvent entries stored for the season; an unknown season gives 0.
		if(!userEvents.ContainsKey(_seasonId))
			return 0;
		
		return userEvents[_seasonId].Count;
	}

	public Dictionary<bool,string> IsSeasonLocked(string _seasonId)
	{
		// Returns a dictionary with one entry: the key is the locked flag, and the value is the
		// previous season's localized name when locked, or empty when open. For seasons [S1, S2,
		// S3], where S3 is unplayed and S2 has 4 of 5 events, it returns {true: S2's name}.
		Dictionary<bool, string> locked = new Dictionary<bool, string>();
		
		Season currentSeason = SelectSeasonById(_seasonId);
		
		// An id not found in seasons gives -1 here. If that season also has no user events,
		// prevInd is -2, so it is reported as open.
		int currentInd = Array.IndexOf(seasons, currentSeason);
		int prevInd = currentInd-1;
		
		if(currentInd==0)
		{
			locked.Add(false, string.Empty);
			return locked;
		}
		
		// A season with any played event stays open, whatever the previous season's state.
		if(userEvents.ContainsKey(_seasonId))
		{	
			locked.Add(false, string.Empty);
			return locked;
		} else
		{
			if(prevInd<0)
			{
				locked.Add(false, string.Empty);
				return locked;
			}

			Season prevSeason = seasons[prevInd];
			// oynanmış önceki sezon tam değilse, kilitli
			bool status = !IsSeasonCompleted(prevSeason.id);
			// oynanmış önceki sezon tam ise açık
			
			if(status)
			{
				locked.Add(true, seasons[prevInd].GetLocalization());
				return locked;
			}
			else
			{
				locked.Add(false, string.Empty);
				return locked;
			}
		}
	}
	
	public bool IsSeasonCompleted(string _seasonId)
	{
		// Completed means the number of stored user events equals the season's event count, for
		// example 5 of 5. Unknown or unplayed seasons give false.
		if(userEvents.ContainsKey(_seasonId))
		{
			CareerEvent[] careerEvents = SelectSeasonEvents(_seasonId);
			if(careerEvents==null)
				return false;
			
			int totalCount = careerEvents.Length;
			if(userEvents[_seasonId].Count==totalCount)
				return true;
			else
				return false;
			
		} else
		{
			return false;
		}
	}
	
	public bool IsEventCompleted(string _seasonId, string _eventId)
	{
		// An event counts as completed as soon as it has been played; its mission count is not
		// checked.
		if(!userEvents.ContainsKey( _seasonId ))
			return false;
		
		return IsEventPlayed(_seasonId, _eventId);
	}
	
	public bool IsEventPlayed(string _seasonId, string _eventId)
	{
		if(!userEvents.ContainsKey( _seasonId ))
			return false;
		
		List<UserEvent> tempUserEvents = new List<UserEvent>(userEvents[ _seasonId ]);
		
		for(int i=0; i<tempUserEvents.Count; i++)
		{
			if(tempUserEvents[i].eventId==_eventId)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public int GetCompletedEventMissionCount(string _seasonId, string _eventId)
	{
		if(!userEvents.ContainsKey(_seasonId))
			return 0;
		
		// Returns completedMissionsCount of the first stored event with this id, or 0 when the
		// season or the event is missing.
		List<UserEvent> tempUserEvents = new List<UserEvent>(userEvents[_seasonId]);
		
		for(int i=0; i<tempUserEvents.Count; i++)
			if(tempUserEvents[i].eventId.Equals(_eventId))
				return tempUserEvents[i].completedMissionsCount;
		
		return 0;
	}

	public Dictionary<bool,string> IsEventLocked(CareerEvent _event)
	{
		Dictionary<bool,string> locked = new Dictionary<bool,string>();
		// Returns null for a null event or an unknown season. Otherwise it returns the same
		// one-entry shape as IsSeasonLocked.
		if(_event == null)
		{
			Debug.Log("event bulunamadı");
			return null;
		}
		
		string _eventId = _event.id;
		string _seasonId = _event.seasonId;
	
		Season currentSeason = SelectSeasonById(_seasonId);
		
		if(currentSeason == null)
		{
			Debug.Log("sezon bulunamadı");
			return null;
		}
		
		// The first event is always open, and a played event is open. Any other event is open only
		// if the event before it has been played. For events [E1, E2, E3], where only E1 is
		// played, E2 is open and E3 is locked with E2's name.
		int currentInd = Array.IndexOf(currentSeason.careerEvents, _event);
		
		// ilk event her zaman açık
		if(currentInd==0)
		{
			locked.Add(false, string.Empty);
			return locked;
		}
		
		if(IsEventPlayed(_seasonId, _eventId))
		{
			locked.Add(false, string.Empty);
			return locked;
		}
		else
		{
			int prevInd = currentInd-1;
			
			// oynan oynanmadığına bakar
			CareerEvent prevEvent = currentSeason.careerEvents[prevInd];
	
			if(IsEventPlayed(_seasonId, prevEvent.id))
			{
				locked.Add(false, string.Empty);
				return locked;
			}
	
			locked.Add(true, prevEvent.GetLocalization());
			return locked;
		}
	}
	
	public string GetCareerProgress(Dictionary<string, List<UserEvent>> events = null)
	{
		// Defaults to the player's own events, so a friend's events can be passed in instead.
		events = events ?? userEvents;
		int eventTotal = 0;
		int eventComplete = 0;
		
		for(int i=0; i<seasons.Length; i++)
		{
			eventTotal+=seasons[i].careerEvents.Length;
			if(events.ContainsKey(seasons[i].id))
				eventComplete+=events[seasons[i].id].Count;
		}
		
		// Zero progress skips the division. Otherwise the percentage is rounded up, so 3 of 40
		// events gives 7.5, shown as 8, and 1 of 200 gives 1.
		if(eventComplete==0)
			return Custom.ToPercent(eventComplete);
		
		return Custom.ToPercent(Mathf.CeilToInt((float)eventComplete/eventTotal*100));
	}
	
	public void UpdateUserCareerEvents(List<int> completedMissions)
	{
		// Works on currentSeasonId and currentEventId. It adds a new season entry, adds a new
		// event to a season, or updates an event that was already played, then saves.
		string _seasonId = currentSeasonId;
		
		if(userEvents.ContainsKey(_seasonId))
		{
			
			if(IsEventPlayed(_seasonId, currentEventId))
			{	
				foreach(UserEvent _userEvent in userEvents[_seasonId])
				{
					if(_userEvent.eventId==currentEventId)
					{
						// A replay replaces the stored missions only when more missions were
						// completed. For example, 2 stored and 3 new replaces them, while 2 stored
						// and 2 new keeps the old list.
						if(_userEvent.completedMissionsCount<completedMissions.Count)
							_userEvent.missions = completedMissions;
						break;
					}
				}
			} else
			{
				UserEvent userEvent = new UserEvent(currentEventId, completedMissions);
				userEvents[_seasonId].Add(userEvent);
			}

		} else
		{
			UserEvent userEvent = new UserEvent(currentEventId, completedMissions);
			userEvents.Add(_seasonId, new List<UserEvent>{userEvent});
		}
		
		SaveLocalEvents();
	}
	
	public bool CompareCurrentVehicleLevelWithEventLevel(CareerEvent _event)
	{
		// A null event gives false. Otherwise it compares the equipped vehicle's level with the
		// event's required vehicleLevel.
		if(_event == null)
			return false;
		
		UserVehicle equipped = GetUserCurrentVehicle();
		
		return equipped.currentLevel >= _event.vehicleLevel;
	}
		
	public CareerEvent SelectEventById(string _seasonId, string _eventId)
	{
		// Returns null for an empty season or event id, an unknown season, or no event with that
		// id.
		if(string.IsNullOrEmpty(_seasonId) || string.IsNullOrEmpty(_eventId))
		{
			return null;
		}
		
		Season _season = SelectSeasonById(_seasonId);
		if(_season==null)
		{
			return null;
		}
		
		foreach(CareerEvent _event in _season.careerEvents)
		{
			if(_event.id==_eventId)
			{
				return _event;
			}
		}
		
		return null;
	}
	
	public Season SelectSeasonById(string _id)
	{
		// Only the empty string returns early; a null id falls through to the loop.
		if(_id == string.Empty)
			return null;
		
		foreach(Season _season in seasons)
		{
			if(_season.id == _id)
			{
				return _season;
			}
		}
		return null;
	}
	
	public CareerEvent[] SelectSeasonEvents(string _id)
	{
		if(string.IsNullOrEmpty(_id))
		{
			return null;
		}
		
		Season _season = SelectSeasonById(_id);
		if(_season==null)
		{
			return null;
		}
		
		return _season.careerEvents;
	}

	public bool CompareVehicleLevelWithEventLevel(CareerEvent _event, string _vehicleId)
	{
		// A vehicle the player does not own fails the check.
		UserVehicle purchased = GetUserVehicleById(_vehicleId);	
		if(purchased == null)
		{
			return false;
		} 
		
		return purchased.currentLevel >= _event.vehicleLevel;
	}
	
	public UserVehicle GetUserCurrentVehicle()
	{
		// Resolves the equipped vehicle through vehicleInventory.currentVehicleId; gives null if
		// that id is not in the inventory.
		return GetUserVehicleById( vehicleInventory.currentVehicleId );
	}
	
	public Vehicle GetUserCurrentVehicleDetails()
	{
		return GetVehicleById( vehicleInventory.currentVehicleId );
	}

	public int GetUserVehicleLastUpgrade(string _vehicleId)
	{
		foreach(UserVehicle uv in vehicleInventory.vehicles)
		{
			if(uv.vehicleId == _vehicleId)
			{
				return uv.lastUpgradeInd;
			}
		}
		
		// Returns -1 for an unowned vehicle, which keeps it apart from upgrade index 0.
		return -1;
	}
		
	public int GetUserVehicleLastUpgradeLevel(string _vehicleId)
	{
		foreach(UserVehicle uv in vehicleInventory.vehicles)
		{
			if(uv.vehicleId == _vehicleId)
			{
				return uv.currentLevel;
			}
		}
		
		// Returns 0 for an unowned vehicle.
		return 0;
	}
	
	public bool HasVehicle(string _vehicleId)
	{
		foreach(UserVehicle uv in vehicleInventory.vehicles)
		{
			if(uv.vehicleId == _vehicleId)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool HasVehicleStyle(VehiclePaintStyle _styleType, string _vehicleId, int _id)
	{
		// Color and Sticker are checked against the owned vehicle's lists; any other style type
		// gives false.
		if(_styleType == VehiclePaintStyle.Color)
			return HasVehicleColor(_vehicleId, _id);
		else if(_styleType == VehiclePaintStyle.Sticker) 
			return HasVehicleSticker(_vehicleId, _id);
		return false;
		
	}
	
	public bool HasVehicleSticker(string _vehicleId, int _id)
	{
		foreach(UserVehicle uv in vehicleInventory.vehicles)
		{
			if(uv.vehicleId == _vehicleId)
			{
				if(uv.stickers.Contains(_id))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public bool HasVehicleColor(string _vehicleId, int _id)
	{
		foreach(UserVehicle uv in vehicleInventory.vehicles)
		{
			if(uv.vehicleId == _vehicleId)
			{
				if(uv.colors.Contains(_id))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public UserVehicle GetUserVehicleById(string _vehicleId)
	{
		foreach(UserVehicle _uv in vehicleInventory.vehicles)
		{
			if(_uv.vehicleId == _vehicleId)
			{
				return _uv;
			}
		}
		
		// An unowned id returns null, so callers change no car.
		Custom.LogError( "Player şu arabaya sahip değil: " + _vehicleId );
		
		return null;
	}
	
	public bool UpgradeVehicle(string _vehicleId, int _lastUpgradeInd, int _price, PriceType _priceType)
	{
		// Funds are read from the currency that matches the price type. Any other price type
		// leaves the purse at 0, so only a free upgrade passes.
		int purse = 0;
		if(_priceType == PriceType.Money)
		{
			purse = finance.money;
		}
		else if(_priceType == PriceType.Gold)
		{
			purse = finance.gold;
		}

		if(purse < _price) //yeterli para yoksa geri don
			return false;

		UserVehicle userVehicle = GetUserVehicleById(_vehicleId);
		if(userVehicle == null)
			return false;
		// The level goes up by one for each call, and the given upgrade index is stored. For
		// example, with 1000 money and a price of 600, the level rises by 1 and money ends at 400.
		userVehicle.lastUpgradeInd = _lastUpgradeInd;
		userVehicle.currentLevel ++;
		 
		// The inventory is saved and specs are updated before the money is taken; UpdateMoney
		// saves the finance afterwards.
		SaveLocalVehicleInventory();
		vehicleDB.UpdateSpecs(_vehicleId, _lastUpgradeInd);
		
		UpdateMoney(_price, _priceType, Operation.Sub);
		
		return true;
	}
	
	public void SetVehiclePaintStyle(string _vehicleId, VehiclePaintStyle _styleType, int _styleId)
	{
		UserVehicle userVehicle = GetUserVehicleById(_vehicleId);

		if(userVehicle == null)
			return;
		
		// The style type is always stored. Color and Sticker also set currentStyleId, and any
		// other type keeps the old id.
		userVehicle.currentPaintStyle = _styleType;

		if(_styleType == VehiclePaintStyle.Color)
		{
			userVehicle.currentStyleId = _styleId;
		}
		else if(_styleType == VehiclePaintStyle.Sticker)
		{
			userVehicle.currentStyleId = _styleId;
		}
		
		SaveLocalVehicleInventory();
		Utils.logObject(vehicleInventory);
	}
	
	public bool BuyVehiclePaintStyle(VehiclePaintStyle _styleType, int _styleId, int _price, PriceType _priceType, string _vehicleId)
	{
		long mymoney = finance.money;
		
		if(_priceType == PriceType.Gold)
			mymoney = finance.gold;
		
		// Compares the price with the balance of the chosen currency, gold or money.
		bool status = _price <= mymoney;
		
		if(!status)
		{
			return false;
		}
		
		UserVehicle userVehicle = GetUserVehicleById(_vehicleId);
		
		if(userVehicle == null)
			return false;
		
		// A style id is added to the owned list only once, then the price is taken, the style is
		// equipped, and vehicles and finance are synced to the server.
		if(_styleType == VehiclePaintStyle.Sticker)
		{
			if(!userVehicle.stickers.Contains(_styleId))
				userVehicle.stickers.Add(_styleId);
		}
		else if(_styleType == VehiclePaintStyle.Color)
		{
			if(!userVehicle.colors.Contains(_styleId))
				userVehicle.colors.Add(_styleId);
		}
		
		UpdateMoney(_price, _priceType, Operation.Sub);
		SetVehiclePaintStyle(_vehicleId, _styleType, _styleId);
		
		GarageSyncServer();
		
		return true;
	}
	
	public bool UnlockVehicle(Vehicle car)
	{
		//kilidi acacak
		int availableCredit = car.price; //para cekiliyorsa para cekme miktari
		
		long purse = finance.money;
		int gpurse = finance.gold;
		bool transaction = false;
		
		// Only Gold and Money prices can pass; any other price type leaves transaction false.
		if(car.priceType == PriceType.Gold)
		{
			transaction = availableCredit <= gpurse;//, alinacak arabanin fiyati cuzdandaki paradan esit yada kucukse...
		}
		else if(car.priceType == PriceType.Money)
		{
			transaction = availableCredit <= purse;	
		}
		
		if(!transaction)	//arabanin fiyati cuzdandaki paradan fazla ise yeterli para yok demektir.
		{
			Debug.Log("paran yok");
			return false;
		}

		UpdateMoney(availableCredit, car.priceType, Operation.Sub); //cuzdandan parayi cek
		
		bool hasVehicle = HasVehicle(car.vehicleId); //daha once satin alinmis mi
		if(hasVehicle==false)
		{
			// The new vehicle owns every color whose price is 0, has no stickers and an upgrade
			// index of -1, and is painted with the first free color. Color prices [0, 500, 0] give
			// owned colors [0, 2] and style id 0.
			List<int> colors = new List<int>();
			for(int i=0; i<car.colors.Length; i++)
			{
				if(car.colors[i].price.Equals(0))
				{
					colors.Add(i);
				}
			}
			
			UserVehicle uservehicle = new UserVehicle(car.vehicleId, -1, car.level, new List<int>(),colors,VehiclePaintStyle.Color,colors[0]);//satin alma
			vehicleInventory.vehicles.Add (uservehicle);
			
			Debug.Log("satin aldık");
		}
		
		SaveLocalVehicleInventory();
		
		GarageSyncServer();
		
		return true;
	}
	
	public void SelectVehicle(string _vehicleId)
	{
		// Only an owned vehicle can become the current one.
		UserVehicle userVehicle = GetUserVehicleById( _vehicleId );
		if( userVehicle == null ) return;
		
		vehicleInventory.currentVehicleId = userVehicle.vehicleId;
		SaveLocalVehicleInventory();
	}
	
	public int FindFreeVehicleColor(string vehicleId)
	{
		// Returns the index of the first free color, or 0 for an unknown vehicle or when no color
		// is free.
		Vehicle _vehicle = GetVehicleById( vehicleId );
		if(_vehicle == null) 
			return 0;
		
		for(int _index=0; _index<_vehicle.colors.Length; _index++)
		{
			if(_vehicle.colors[_index].price == 0)
			{
				return _index;
			}
		}
		
		return 0;
	}
	
	public Vehicle GetVehicleByInd(int index)
	{
		// An out-of-range index falls back to the first vehicle, so index 10 in a list of 5
		// returns vehicleList[0].
		if(index>=0 && index<vehicleDB.vehicleList.Count)
		{	
			return vehicleDB.vehicleList[index];
		}
		return vehicleDB.vehicleList[0];
	}
	
	public int VehicleCount
	{
		get
		{
			return vehicleDB.vehicleList.Count;
		}
	}
	
	public Vehicle GetVehicleById(string _vehicleId)
	{
		// Returns null, with a log line, when the id is not in vehicleDB.
		if(vehicleDB.vehiclesById.ContainsKey(_vehicleId))
		{
			return vehicleDB.vehiclesById[_vehicleId];
		}
		else
		{
			Custom.DebugLog("Şu araba veritabanında bulunamadı: " + _vehicleId);
			return null;
		}
	}
	
	public void SetVehicleIcon(string vehicle_id, UISprite _sprite)
	{
		Vehicle vehicle = GetVehicleById( vehicle_id );
		
		// A vehicle missing from the database is shown with the default vehicle's menu sprite.
		if(vehicle == null)
		{
			vehicle = GetDefaultVehicle();
			Custom.DebugLog("ARKADAŞIN ARABASI EKLİ DEĞİL, ICONU İŞARETLENEMEDİ");
		}

		_sprite.atlas = vehicle.menuAtlas;
		_sprite.spriteName = vehicle.menuSpriteName;
	}
	
	public Vehicle GetDefaultVehicle()
	{
		return GetVehicleById( defaultVehicle );
	}

	// ################################## USER STATIC ##########################################################
	
	public long GetCurrentTrackHiScore(ScoreType scoreType)
	{
		// TotalScore and Overtake do not depend on a track. The first entry of that type is
		// returned and its sceneName is cleared. Other types must match levelTrackName, and 0 is
		// returned when nothing matches.
		for(int i=0; i<userHiScores.Count; i++)
		{
			if(scoreType == ScoreType.TotalScore || scoreType == ScoreType.Overtake)
			{
				if(userHiScores[i].scoreType == scoreType)
				{
					userHiScores[i].sceneName = string.Empty;
					return userHiScores[i].score;
				}
			}
			
			if(userHiScores[i].sceneName == levelTrackName && userHiScores[i].scoreType == scoreType)
			{
				return userHiScores[i].score;
			}
		}
		return 0;
	}
	
	public UserHiScore GetBestScore(ScoreType scoreType)
	{
		// Returns the first entry of the given type from any scene, or null.
		for(int i=0; i<userHiScores.Count; i++)
		{
			if(userHiScores[i].scoreType == scoreType)
			{
				return userHiScores[i];
			}
		}
	
		return null;
	}
	
	public UserHiScore GetUserHiScore(string _sceneName, ScoreType scoreType)
	{
		// Same matching as GetCurrentTrackHiScore, but for the given scene; returns the entry
		// itself, or null.
		for(int i=0; i<userHiScores.Count; i++)
		{
			if(scoreType == ScoreType.TotalScore || scoreType == ScoreType.Overtake)
			{
				if(userHiScores[i].scoreType == scoreType)
				{
					userHiScores[i].sceneName = string.Empty;
					return userHiScores[i];
				}
			}
			
			if(userHiScores[i].sceneName == _sceneName && userHiScores[i].scoreType == scoreType)
			{
				return userHiScores[i];
			}
		}
		return null;
	}
	
	public long GetFriendHiScoreForTrack(string _sceneName, MissionType _missionType, long _friendId)
	{
		UserFriend friend = GetFriendInfo(_friendId);
		// The mission type is converted to a score type before matching the friend's scores. A
		// friend with no scores gives 0.
		if(friend.hiscores==null || friend.hiscores.Count==0)
			return 0;
		
		foreach(UserHiScore _hiscore in friend.hiscores)
		{
			if(_hiscore.sceneName==_sceneName && _hiscore.scoreType==Custom.MissionTypeToScoreType(_missionType))
			{
				return _hiscore.score;
			}
		}
		
		return 0;
	}
	
	public void AddHiScore(string _sceneName, ScoreType _scoreType, long _score)
	{
		// Track-independent types are stored with an empty scene, so the lookups above find them.
		// Duplicates are not checked and nothing is saved here.
		if(_scoreType == ScoreType.TotalScore || _scoreType == ScoreType.Overtake)
		{
			_sceneName = string.Empty;
		}
		
		UserHiScore input = new UserHiScore(_sceneName, _scoreType, _score);
		userHiScores.Add(input);
	}
	
	public void UpdateHiScore(UserHiScore newScore)
	{
		// Replaces every entry with the same scene and type. If none matches, nothing is added and
		// nothing is saved here.
		for(int i=0; i<userHiScores.Count; i++)
		{
			if(userHiScores[i].sceneName == newScore.sceneName && userHiScores[i].scoreType == newScore.scoreType)
			{
					userHiScores[i] = newScore; 
			}
		}
	}
	
	public void UpdateMoney(int _amount, PriceType _type, Operation _operation = Operation.Equal)
	{
		// Equal is the default and sets the balance outright. There is no range check, so the
		// purchase methods here compare funds before they subtract. Money 1000 with Sub 600 gives
		// 400.
		if(_operation == Operation.Add)
		{
			if(_type == PriceType.Money)
				finance.money += _amount;
			else if(_type == PriceType.Gold)
				finance.gold += _amount;
		}
		else if(_operation == Operation.Sub)
		{
			if(_type == PriceType.Money)
				finance.money -= _amount;
			else if(_type == PriceType.Gold)
				finance.gold -= _amount;
		}
		else if(_operation == Operation.Equal)
		{
			if(_type == PriceType.Money)
				finance.money = _amount;
			else if(_type == PriceType.Gold)
				finance.gold = _amount;
		}
		
		// Finance is saved before OnFinanceChanged is raised, so listeners read the saved balance.
		SaveLocalFinance();
		
		if(Delegates.OnFinanceChanged != null)
			Delegates.OnFinanceChanged(_type);
	}
	// ################################## End of User Statics ###################################################
	
	private void SetDefaultOptions()
	{
		// Keeps the screen awake for the whole session.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		SetScreenResolution();
	}
	
	public void ChangeLanguage(string _language)
	{
		options.language = _language;
		// Updates the stored option and the active Localization language.
		Localization.language = _language;

		SaveLocalOptions();
	}
	
	public void ChangeEveryplaySettings(bool _recording, bool _mic, bool _cam)
	{
		options.everyplayRecording = _recording;
		options.everyplayMic = _mic;
		options.everyplayCam = _cam;

		SaveLocalOptions();
	}
	
	public void ChangeGraphicQualitySettings(GraphicQuality _quality)
	{
		options.graphicQuality = _quality;
		
		SaveLocalOptions();
	}
	
	public void OnCameraColorChanged(bool _color)
	{
		options.colorFx = _color;
		SaveLocalOptions();
	}
	
	public void ChangeResolutionSettings(ScreenResolution _res)
	{
		options.resolution = _res;
		SaveLocalOptions();
		// The new resolution is saved first, then applied at once.
		SetScreenResolution();
	}
	
	public void SetScreenResolution()
	{
		// The size is scaled from the stored original screen size: HIGH uses 70%, MID 50% and LOW
		// 40%, and any other value keeps full size. For example, 1920x1080 on HIGH gives 1344x756,
		// always full screen.
		int fullWidth	= options.orgScreenSize[0];
		int fullHeight	= options.orgScreenSize[1];
		
		int width 	= fullWidth;
		int height 	= fullHeight;
		
		if(options.resolution == ScreenResolution.HIGH)
		{
			width 	= (int)(fullWidth*0.7f);
			height 	= (int)(fullHeight*0.7f);
		}
		else if(options.resolution == ScreenResolution.MID)
		{
			width 	= (int)(fullWidth*0.5f);
			height 	= (int)(fullHeight*0.5f);
		}
		else if(options.resolution == ScreenResolution.LOW)
		{
			width 	= (int)(fullWidth*0.4f);
			height 	= (int)(fullHeight*0.4f);
		}
		
		Screen.SetResolution(width, height, true);
	}
	
	public void ChangeGameServicesState(bool val)
	{
		options.gameservices = val;
		SaveLocalOptions();
	}
	
	public void ChangeSteeringSens(float _steerSens)
	{
		options.steeringSens = _steerSens;
		SaveLocalOptions();
	}
	
	public void ChangeTiltSens(float _tiltSens)
	{
		options.tiltSens = _tiltSens;
		SaveLocalOptions();
	}
	
	public void ChangeControlType(ControlType _controlType)
	{
		options.ctrlType = _controlType;
		SaveLocalOptions();
	}
	
	public void ChangeControl(Control _control)
	{
		options.ctrl = _control;
		SaveLocalOptions();
	}
	
	public void SaveCamera(int _cameraInd)
	{
		options.currentCamInd = _cameraInd;
		SaveLocalOptions();
	}
	
	public void ChangeAssistState(bool _state)
	{
		options.assist = _state;
		SaveLocalOptions();
		
		// The assist change reaches the running scene only when CachedComponents exists.
		if(CachedComponents.Instance!=null)
			CachedComponents.Instance.SetAssistState();
	}
	
	// ############################################ SCENE MANAGEMENT ###################################################

	public void LoadGame(float _delay = 0, bool showLoading = true)
	{
		// A positive delay goes through Invoke by method name. CancelInvoke first makes sure only
		// the latest pending load runs, so two LoadGame(0.6f) calls load once. A delay of 0 loads
		// at once.
		if(showLoading && Delegates.OnSomethingLoading != null)
			Delegates.OnSomethingLoading(true, "LOADING", string.Empty, 1f, false, 5f);
		
		if(_delay>0)
		{
			CancelInvoke("GoToTrack");
			Invoke("GoToTrack", _delay);
		}
		else
		{
			GoToTrack();
		}
	}
	
	protected void GoToTrack()
	{
		// Single mode replaces the loaded scenes; this object survives because of
		// DontDestroyOnLoad. An empty levelTrackName only logs.
		if(!string.IsNullOrEmpty(levelTrackName))
			SceneManager.LoadSceneAsync(levelTrackName, LoadSceneMode.Single);
		else
			Debug.Log("sahne adi bos");
	}
	
	public void BackToMainMenu(float _delay)
	{
		// Always shows the overlay, then uses the same cancel-then-invoke pattern as LoadGame.
		if(Delegates.OnSomethingLoading != null)
			Delegates.OnSomethingLoading(true, "LOADING", string.Empty, 1f, false, 5f);

		if(_delay>0)
		{
			CancelInvoke("GoToMenu");
			Invoke("GoToMenu", _delay);
		}
		else
		{
			GoToMenu();
		}
	}
	
	public void GoToMenu()
	{
		// Loads build index 1 asynchronously.
		SceneManager.LoadSceneAsync(1);
	}
	
	public void IncreaseGameCount()
	{
		statics.totalPlayed++;
		SaveLocalStatics();
	}

	// ############################################## DATA SYNC ####################################################
	private void GarageSyncServer()
	{
		// Writes vehicles and finance together, because each garage purchase changes both.
		SendSyncServer(false, ServerSyncType.Write, new SyncDataType[]{SyncDataType.Vehicles, SyncDataType.Finance});
	}
	public void GameOverSyncServer()
	{
	}
	private void UnlockTrackSync()
	{
		// Writes tracks and finance after a track purchase.
		SendSyncServer(false, ServerSyncType.Write, new SyncDataType[]{SyncDataType.Tracks, SyncDataType.Finance});
	}
	
	// ############################################# REFERENCED FUNCTIONS ##########################################
	public void LoadPhoto(string url, ref Texture2D photoTexture, int width, int height)
	{
		// The new texture goes back to the caller, and the loaded image goes into it.
		photoTexture = new Texture2D(width, height, TextureFormat.DXT1, false);
		// The download runs as a coroutine, so the texture is filled some time after this method
		// returns.
		StartCoroutine(LoadImage(url, photoTexture));
	}
	
	IEnumerator LoadImage(string url, Texture2D photoTexture)
	{
		// Waits for the request to finish, copies the image into the given texture, then disposes
		// of the request.
		while(true)
		{
			WWW www = new WWW(url);
			yield return www;
			
			www.LoadImageIntoTexture(photoTexture);
			www.Dispose();
			StopCoroutine(LoadImage(url, photoTexture));
			yield break;
		}
	}
	
	public bool CheckServerConnection()
	{
		// eger player serverde login degilse, hatayi goster
		if(IsServerLoggedIn() == false)
		{
			// Returns false when the player is not logged in to the server. The error message is
			// shown only if TopMsgUI exists.
			if(TopMsgUI.Instance != null)
				TopMsgUI.Instance.Message(TopMsgType.Error, "error_title", "error_login");
			
			return false;
		}
		
		return true;
	}
	
	public void GetRemoteProgress()
	{
		// Shows the overlay, then asks for a server read of the remote progress.
		if(Delegates.OnSomethingLoading != null)
			Delegates.OnSomethingLoading(true, "Please wait", string.Empty, 1f, true, 5f);
		SendSyncServer(false, ServerSyncType.Read);
	}	

	public bool autoStart
	{
		get
		{
			// True only for the three regular modes: Rally, Asphalt and Offroad.
			return currentGameMode.Equals(typeof(Rally)) || currentGameMode.Equals(typeof(Asphalt)) || currentGameMode.Equals(typeof(Offroad));
		}
	}
	
	/*---------------------------------------------------------OVERTAKE Track------------------------------------------------------*/
	public VehicleAIObj GetOvertakeAI()
	{
		// Cycles through the overtake AI vehicles and saves the index on each call. With 3
		// vehicles, index 2 wraps to 0 and index 0 becomes 1. An empty array gives null.
		if(overtakeAiVehicles.Length<=lastOvertakeVehicleIndex+1)
		{
			lastOvertakeVehicleIndex = 0;
		}
		else
		{
			lastOvertakeVehicleIndex++;
		}
		
		SaveLastOvertakeVehicle();
		if(overtakeAiVehicles.Length>lastOvertakeVehicleIndex)
			return overtakeAiVehicles[lastOvertakeVehicleIndex];
		
		return null;
	}
	
	public void InitAISpecs(VehicleAIObj _aiObj)
	{
		_aiObj.InitializeSpecs(vehicleDB.aiVehicleLevelSpecs);
	}
	
	public VehicleAI GetAIVehicleById(string _vehicleId)
	{
		// Returns the matching vehicle's self field; an unknown id logs an error and gives null.
		foreach(VehicleAIObj avo in aiVehicles)
		{
			if(avo.vehicleId.Equals(_vehicleId))
				return avo.self;
		}
		
		Custom.LogError("Şu araba ai veritabanında bulunamadı: " + _vehicleId);
		return null;
	}

	// ################################################## TRACK SELECTION ######################################################
	
	public bool CanPlayTrack(string _sceneName)
	{
		// Playable means the track is known and either free or bought.
		if(!tracksByName.ContainsKey(_sceneName))
			return false;
		
		Track _track = tracksByName[_sceneName];
		return _track.price == 0 || userTracks.Contains(_sceneName);
	}
	
	public string GetTrackName(string sceneName)
	{
		// Falls back to the scene name for an unknown scene.
		if(tracksByName.ContainsKey(sceneName))
		{
			return tracksByName[sceneName].trackName;
		}
		else
			return sceneName;
	}
	
	public void UnlockTrack(Track _track)
	{
		// An owned or free track returns at once, so it is never charged. Any price type other
		// than Money or Gold leaves the wallet at 0.
		if(userTracks.Contains(_track.sceneName) || _track.price==0)
		{
			Custom.DebugLog("TRACK ZATEN VAR");
			return;
		}
		int wallet = 0;
		if(_track.priceType == PriceType.Money)
		{
			wallet = finance.money;
		}
		else if(_track.priceType == PriceType.Gold)
		{
			wallet = finance.gold;
		}
		if(wallet >= _track.price)
		{
			// The track is added, money is taken, tracks are saved, then tracks and finance are
			// synced to the server.
			userTracks.Add(_track.sceneName);
			UpdateMoney(_track.price, _track.priceType, Operation.Sub);
			SaveLocalTracks();
			UnlockTrackSync();
		}
		else
		{
			TopMsgUI.Instance.Message(TopMsgType.Error, "error_title", "insufficient_funds");
		}		
	}
	
	public Track FindTrackByName(string _sceneName)
	{
		if(tracksByName.ContainsKey(_sceneName))
		{
			return tracksByName[_sceneName];
		}
		
		return null;
	}
	
	// ############################################## CHALLENGER MODE ##################################################
	
	public void SendChallengedScoreToServer()
	{
		// The sent flag keeps a result from being sent twice.
		if(!currentChallengeResult.sent)
			SendChallengedGameResult(currentChallengeResult);
	}

	public void AbortChallengedGame()
	{
		// A negative challenged score is raised to 0. If the current result is not a draw and not
		// a win, the abort counts as a loss with a score of 0 and is sent; otherwise nothing is
		// sent here.
		Debug.Log("Meydan okuma yarım bırakıldı");
		
		//Eğer meydan okumada kaybederse skorunu 0 olarak gönderiyorsunuz
		if(currentChallengedGame.challenged_score < 0)
			currentChallengedGame.challenged_score = 0;
		
		if(!currentChallengeResult.isDraw() && !currentChallengeResult.isWinner(clientId))
		{
			currentChallengedGame.challenged_score = 0;
			LostChallengedGame();
			SendChallengedScoreToServer();
		}
	}
	
	private void LostChallengedGame()
	{
		// Adds a loss and a played game. The stored result changes only if the player is not
		// already recorded as the winner. It saves but does not send.
		Debug.Log("Meydan okuma kaybedildi");
		
		statics.lose++;
		statics.totalPlayed++;
		SaveLocalStatics();	
		
		if(currentChallengeResult.winner_id != clientId)
		{
			currentChallengeResult.winner_id = currentChallengedGame.friend.clientId;
			currentChallengeResult.challenger_score = currentChallengedGame.GetChallengerScore();
			currentChallengeResult.challenged_score = currentChallengedGame.challenged_score;
		}
		
		SaveCurrentChallengedGame();
		SaveCurrentChallengeResult();
	}
	
	public void WinChallengedGame()
	{
		// Records the player as the winner with the current score, saves, and sends the result.
		Debug.Log("Meydan okuma kazanıldı");
		
		statics.won++;
		statics.totalPlayed++;
		SaveLocalStatics();
		
		currentChallengeResult.winner_id = clientId;
		currentChallengeResult.challenged_score = currentChallengedGame.challenged_score;
		
		SaveCurrentChallengedGame();
		SaveCurrentChallengeResult();

		SendChallengedScoreToServer();
	}
	
	public void DrawChallengedGame()
	{
		// Counts a played game but neither a win nor a loss. A result already won by the player is
		// not changed, and nothing is sent.
		Debug.Log("Meydan okuma berabere");
		
		statics.totalPlayed++;
		SaveLocalStatics();		
		// winner id -> currentChallengeResult olunca -1 - currentchallenges -1 - friendresult winner_id -1
		if(currentChallengeResult.winner_id != clientId)
		{
			currentChallengeResult.winner_id = -1;
			currentChallengeResult.challenged_score = currentChallengedGame.challenged_score;
		}
		
		SaveCurrentChallengedGame();
		SaveCurrentChallengeResult();
	}  
		
	// ###################### Pause ########################################

	private void OnApplicationFocus(bool hasFocus)
	{
		// Losing focus always freezes time. Regaining focus restores it only when the game is not
		// paused.
		if (hasFocus == true && isPaused == false)
			Time.timeScale = 1f;
		else if(hasFocus == false)
			Time.timeScale = 0f;
	}

	private void OnGamePaused(bool paused)
	{
		// Records the pause state raised through Delegates.OnGamePaused, which OnApplicationFocus
		// reads.
		isPaused = paused;
	}
}
