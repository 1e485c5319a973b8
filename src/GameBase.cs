using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Prime31;

/// <summary>
/// Game data read from the databases (tracks, seasons, modes, leaderboards), the game about to be
/// raced, and the checks of server replies. The race scene reads the current game from here; the
/// Create...Game methods fill it.
/// </summary>
public class GameBase : GameSettings
{
	/// <summary>
	/// One inbox message, kept by type in UserBase.messages and saved as JSON.
	/// </summary>
	[Serializable]
	public class Message
	{
		public string title;
		/// <summary>
		/// Localization key to its replacement values; MsgLine joins them in order.
		/// </summary>
		public Dictionary<string, string[]> messages = new Dictionary<string, string[]> ();
		/// <summary>
		/// A MsgAction as int.
		/// </summary>
		public int action;
		/// <summary>
		/// Unix seconds of arrival.
		/// </summary>
		public long date;
		public bool isNew;

		public Message ()
		{
		}

		/// <summary>
		/// A new message arrives unread.
		/// </summary>
		public Message (string _title, Dictionary<string, string[]> _messages, int _action, long _date)
		{
			title = _title;
			messages = _messages;
			action = _action;
			date = _date;
			isNew = true;
		}
	}

	// ==================
	// GAME DATA
	// ==================
	#region Game Data

	[NonSerialized] public Track[] tracks = new Track[0];
	[NonSerialized] public Dictionary<string, Track> tracksByName = new Dictionary<string, Track> ();
	[NonSerialized] public Season[] seasons = new Season[0];
	/// <summary>
	/// An array, so node lists can take it as a list of objects.
	/// </summary>
	[NonSerialized] public ModeCore[] modes = new ModeCore[0];
	[NonSerialized] public List<Leaderboard> leaderboards = new List<Leaderboard> ();

	#endregion

	// ==================
	// CURRENT GAME
	// ==================
	#region Current Game

	/// <summary>
	/// The Mode class of the game: Asphalt, Rally, Offroad, Career, ChallengerMode, ChallengedMode,
	/// Replay or Demo. Null on the menu until a mode or game is chosen.
	/// </summary>
	[NonSerialized] public Type currentGameMode;
	/// <summary>
	/// A copy of the chosen mode, so changes to it never reach the ModeDB asset.
	/// </summary>
	[NonSerialized] public ModeCore currentModeCore;
	[NonSerialized] public Track currentTrack;
	/// <summary>
	/// Scene name of the track to race; LoadGame loads it.
	/// </summary>
	[NonSerialized] public string levelTrackName = string.Empty;
	[NonSerialized] public int levelLaps;
	[NonSerialized] public float levelCountDownTimer;
	[NonSerialized] public float bonusStageTimer;
	[NonSerialized] public Mission[] missions = new Mission[0];
	[NonSerialized] public bool isLoopTrack;
	[NonSerialized] public bool isGameReady;
	[NonSerialized] public string currentSeasonId = string.Empty;
	[NonSerialized] public string currentEventId = string.Empty;
	/// <summary>
	/// The player's recording of this game (a challenger game starts with an empty one).
	/// </summary>
	[NonSerialized] public ReplayData currentReplayData;
	/// <summary>
	/// The challenger's recording raced as a ghost in a challenged game.
	/// </summary>
	[NonSerialized] public ReplayData currentChallengeReplayData;
	[NonSerialized] public ChallengerGame currentChallengerGame;
	[NonSerialized] public ChallengedGame currentChallengedGame;
	[NonSerialized] public ChallengeResult currentChallengeResult;

	#endregion

	/// <summary>
	/// Second step of GameManager.Awake, after the databases were initialized.
	/// </summary>
	protected void OnGameBaseAwake ()
	{
		tracks = trackDB != null ? trackDB.tracks : new Track[0];
		tracksByName = trackDB != null ? trackDB.tracksByName : new Dictionary<string, Track> ();

		// Empty season slots are left out, so every entry has an id.
		List<Season> seasonList = new List<Season> ();
		if (careerDB != null && careerDB.m_seasons != null)
		{
			foreach (Season season in careerDB.m_seasons)
			{
				if (season != null)
					seasonList.Add (season);
			}
		}
		seasons = seasonList.ToArray ();

		modes = modeDB != null ? modeDB.modes.ToArray () : new ModeCore[0];
		leaderboards = leaderboardsDB != null ? leaderboardsDB.leaderboards : new List<Leaderboard> ();

		Reset ();
	}

	/// <summary>
	/// Forgets the chosen mode and the current game; the menu calls it when it opens.
	/// </summary>
	public void Reset ()
	{
		currentGameMode = null;
		currentModeCore = null;
		currentTrack = null;
		levelTrackName = string.Empty;
		levelLaps = 0;
		levelCountDownTimer = 0f;
		bonusStageTimer = 0f;
		missions = new Mission[0];
		isLoopTrack = false;
		isGameReady = false;
		currentSeasonId = string.Empty;
		currentEventId = string.Empty;
		currentReplayData = null;
		currentChallengeReplayData = null;
		currentChallengerGame = null;
		currentChallengedGame = null;
		currentChallengeResult = null;
	}

	/// <summary>
	/// The first mission is the main one; null when there is none.
	/// </summary>
	public Mission MainMission ()
	{
		if (missions != null && missions.Length > 0)
			return missions [0];
		return null;
	}

	/// <summary>
	/// Survival missions are the ones that go on while time is left: the arcade race (Classic) and
	/// Distance. Their checkpoints add time and a timed-out run may be revived.
	/// </summary>
	public bool HasSurvivalMission ()
	{
		if (missions == null)
			return false;
		foreach (Mission mission in missions)
		{
			if (mission != null && (mission.missionType == MissionType.Classic || mission.missionType == MissionType.Distance))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Chooses a mode on the menu (garage, track list). A null mode clears the choice.
	/// </summary>
	public void CreateMode (ModeCore _modeCore)
	{
		if (_modeCore == null)
		{
			currentModeCore = null;
			currentGameMode = null;
			return;
		}
		currentModeCore = new ModeCore ();
		currentModeCore.Clone (_modeCore);
		currentGameMode = currentModeCore.modeType != null ? currentModeCore.modeType.Type : null;
	}

	/// <summary>
	/// A race of the chosen regular mode on a track of that mode: laps, start time and bonus stage
	/// time come from the mode's track info, and the track's timer for the level of the current car
	/// replaces the start time when the track has one. isGameReady tells whether it can start.
	/// </summary>
	public void CreateNewRegularGame (Track _track)
	{
		isGameReady = false;
		if (currentModeCore == null || _track == null)
		{
			Custom.DebugLog ("Mod ya da pist secilmedi");
			return;
		}
		if (!tracksByName.ContainsKey (_track.sceneName))
		{
			Custom.DebugLog ("Sahne bulunamadi: " + _track.sceneName);
			return;
		}
		ModeTrackInfo info = currentModeCore.FindTrackInfo (_track);
		if (info == null)
		{
			Custom.DebugLog ("Pist bu modda yok: " + _track.sceneName);
			return;
		}

		UserVehicle vehicle = GameManager.Instance.GetUserCurrentVehicle ();

		LevelValues levelValues = new LevelValues ();
		levelValues.track = _track.sceneName;
		levelValues.laps = info.laps;
		levelValues.bonusStageTimer = info.bonusStageTimer;
		levelValues.countDownTimer = TrackTimer (_track, vehicle.currentLevel, info.startTime);

		Mission mission = new Mission ();
		mission.missionType = MissionType.Classic;
		Mission[] regularMissions = new Mission[]{ mission };

		Type modeType = currentModeCore.modeType != null ? currentModeCore.modeType.Type : null;
		Mode mode = null;
		if (modeType == typeof(Asphalt))
			mode = new Asphalt (levelValues, regularMissions, currentModeCore);
		else if (modeType == typeof(Rally))
			mode = new Rally (levelValues, regularMissions, currentModeCore);
		else if (modeType == typeof(Offroad))
			mode = new Offroad (levelValues, regularMissions, currentModeCore);
		if (mode == null)
		{
			Custom.DebugLog ("Normal yaris modu degil: " + modeType);
			return;
		}
		SetGame (mode);
	}

	/// <summary>
	/// The timer of the highest vehicle level the track defines at or below the given level; the
	/// fallback when it defines none.
	/// </summary>
	float TrackTimer (Track _track, int _vehicleLevel, float _fallback)
	{
		float timer = _fallback;
		int bestLevel = int.MinValue;
		if (_track.timersByVehicleLevel == null)
			return timer;
		foreach (KeyValuePair<int, float> item in _track.timersByVehicleLevel)
		{
			if (item.Key <= _vehicleLevel && item.Key > bestLevel)
			{
				bestLevel = item.Key;
				timer = item.Value;
			}
		}
		return timer;
	}

	/// <summary>
	/// A career event: its level values and missions, and its season and event ids for the
	/// progress saved after the race.
	/// </summary>
	public void CreateCareerGame (CareerEvent _careerEvent)
	{
		currentModeCore = null;
		SetGame (new Career (_careerEvent));
	}

	/// <summary>
	/// A new challenge: the player races the challenge's track alone and is recorded.
	/// </summary>
	public void CreateChallengerGame (ChallengerGame _challengerGame)
	{
		SetGame (new ChallengerMode (_challengerGame));
	}

	/// <summary>
	/// A received challenge: the player races the challenger's ghost on the challenger's terms. The
	/// game and result are copies; SaveCurrentChallengedGame and SaveCurrentChallengeResult store
	/// them back by server id.
	/// </summary>
	public void CreateChallengedGame (ChallengedGame _challengedGame, ReplayData _replayData, ChallengeResult _challengeResult)
	{
		SetGame (new ChallengedMode (_challengedGame, _replayData, _challengeResult));
	}

	/// <summary>
	/// Replays a saved challenge on its track.
	/// </summary>
	public void CreateReplayGame (ChallengerGame _challengerGame, ReplayData _replayData)
	{
		SetGame (new Replay (_challengerGame, _replayData));
	}

	/// <summary>
	/// Replays a recording on the current track.
	/// </summary>
	public void CreateReplayGame (ReplayData _replayData)
	{
		SetGame (new Replay (_replayData));
	}

	/// <summary>
	/// Free driving in the scene that is loaded: no laps, no timer, no AI, and a SinglePlayer
	/// mission, so no hi-scores are kept.
	/// </summary>
	public void CreateDemoGame ()
	{
		LevelValues levelValues = new LevelValues ();
		levelValues.track = SceneManager.GetActiveScene ().name;

		Mission mission = new Mission ();
		mission.missionType = MissionType.SinglePlayer;

		SetGame (new Demo (levelValues, new Mission[]{ mission }));
	}

	/// <summary>
	/// Copies what the race scene reads from the mode. A mode without level values (a replay of a
	/// recording only) keeps the current track and its settings.
	/// </summary>
	void SetGame (Mode _mode)
	{
		currentGameMode = _mode.GetType ();

		if (_mode.levelValues != null)
		{
			levelTrackName = _mode.levelValues.track;
			levelLaps = _mode.levelValues.laps;
			levelCountDownTimer = _mode.levelValues.countDownTimer;
			bonusStageTimer = _mode.levelValues.bonusStageTimer;
			currentTrack = null;
			if (!string.IsNullOrEmpty (levelTrackName) && tracksByName.ContainsKey (levelTrackName))
				currentTrack = tracksByName [levelTrackName];
			// A track raced for more than one lap is a circuit.
			isLoopTrack = levelLaps > 1;
		}
		missions = _mode.missions != null ? _mode.missions : new Mission[0];

		currentSeasonId = _mode.seasonId != null ? _mode.seasonId : string.Empty;
		currentEventId = _mode.eventId != null ? _mode.eventId : string.Empty;

		currentReplayData = _mode.replayData;
		currentChallengeReplayData = _mode.challengeReplayData;
		currentChallengerGame = _mode.challengerGame;
		currentChallengedGame = _mode.challengedGame;
		currentChallengeResult = _mode.challengeResult;

		isGameReady = !string.IsNullOrEmpty (levelTrackName);
	}

	/// <summary>
	/// The first atlas of the atlases setting that holds the sprite; null when none does.
	/// </summary>
	public UIAtlas FindAtlasOfSprite (string _spriteName)
	{
		if (string.IsNullOrEmpty (_spriteName) || atlases == null)
			return null;
		foreach (UIAtlas atlas in atlases)
		{
			if (atlas != null && atlas.GetSprite (_spriteName) != null)
				return atlas;
		}
		return null;
	}

	/// <summary>
	/// The id of the leaderboard of this score type and track; empty when there is none. The
	/// reverse of LeaderboardsDB.GetTrackNameByLeaderboardId.
	/// </summary>
	public string GetLeaderboardId (ScoreType _scoreType, string _sceneName)
	{
		string sceneName = _sceneName ?? string.Empty;
		foreach (Leaderboard leaderboard in leaderboards)
		{
			string boardScene = leaderboard.sceneName ?? string.Empty;
			if (leaderboard.scoreType == _scoreType && boardScene.Equals (sceneName))
			{
				return leaderboard.leaderboardId ?? string.Empty;
			}
		}
		return string.Empty;
	}

	// ==================
	// SERVER REPLIES
	// ==================
	#region Server Replies

	/// <summary>
	/// True when the request did not reach the server or got an HTTP error. The player is told
	/// when showMsg is set, and the loading panel is closed when hideLoading is set.
	/// </summary>
	public bool CheckWWError (UnityWebRequest request, Custom.DebugType debugType, bool showMsg, bool hideLoading = true)
	{
		if (request == null)
		{
			Custom.DebugLog ("SUNUCU ISTEGI YOK", debugType);
			return true;
		}
		if (!request.isNetworkError && !request.isHttpError)
			return false;

		Custom.DebugLog ("SUNUCU BAGLANTI HATASI: " + request.error, debugType);
		if (hideLoading && Delegates.OnSomethingLoading != null)
		{
			Delegates.OnSomethingLoading (false, string.Empty, string.Empty, 1f, true, 5f);
		}
		if (showMsg && TopMsgUI.Instance != null)
		{
			TopMsgUI.Instance.Message (TopMsgType.Error, Strings.no_connection_title, Strings.no_connection_msg);
		}
		return true;
	}

	/// <summary>
	/// Reads the reply envelope (see ServerResponse); null when the text is not one. Its data is
	/// empty when the reply carries none.
	/// </summary>
	public ServerResponse GetServerResponseObj (string text)
	{
		if (string.IsNullOrEmpty (text))
			return null;
		try
		{
			Dictionary<string, object> envelope = Json.jsonDecode (text) as Dictionary<string, object>;
			if (envelope == null)
				return null;

			ServerResponse response = new ServerResponse ();
			object value;
			if (envelope.TryGetValue ("status", out value) && value != null)
				response.status = value.ToString ();
			if (envelope.TryGetValue ("error", out value) && value != null)
				response.error = value.ToString ();
			if (envelope.TryGetValue ("token", out value) && value != null)
				response.token = value.ToString ();
			if (envelope.TryGetValue ("data", out value) && value != null)
			{
				response.rawData = value as string;
				if (response.rawData == null)
					return null;
				if (response.rawData.Length > 0)
				{
					Dictionary<string, object> data = Json.jsonDecode (response.rawData) as Dictionary<string, object>;
					if (data == null)
						return null;
					response.data = data;
				}
			}
			return response;
		}
		catch (Exception e)
		{
			Custom.DebugLog ("SUNUCU CEVABI COZULEMEDI: " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// True when the reply is not an envelope or the server reports an error. With showMsg the
	/// player sees the message the error code has, if it has one.
	/// </summary>
	public bool CheckServerError (string text, Custom.DebugType debugType, bool showMsg = true)
	{
		ServerResponse response = GetServerResponseObj (text);
		if (response == null)
		{
			Custom.DebugLog ("SUNUCU CEVABI OKUNAMADI: " + text, debugType);
			return true;
		}
		return IsErrorResponse (response, debugType, showMsg);
	}

	/// <summary>
	/// Accepts only an "ok" reply whose token is the signature's hash of its data; the reply comes
	/// from the server and was not changed on the way. A refused reply is dropped (set to null).
	/// Error codes that have a message are shown to the player.
	/// </summary>
	public bool CheckServerHandshake (ref ServerResponse response, Custom.DebugType debugType)
	{
		if (response == null)
		{
			Custom.DebugLog ("SUNUCU CEVABI YOK", debugType);
			return false;
		}
		if (IsErrorResponse (response, debugType, true))
		{
			response = null;
			return false;
		}
		if (!ServerForm.IsTokenOf (response.rawData ?? string.Empty, response.token, serverSignature))
		{
			Custom.DebugLog ("SUNUCU CEVABI REDDEDILDI: " + Strings.wrongTokenError, debugType);
			response = null;
			return false;
		}
		return true;
	}

	bool IsErrorResponse (ServerResponse response, Custom.DebugType debugType, bool showMsg)
	{
		if (ServerResponse.StatusOk.Equals (response.status))
			return false;

		Custom.DebugLog ("SUNUCU HATASI: " + response.status + " " + response.error, debugType);
		string msg = Strings.GetServerErrorMsg (response.error);
		if (showMsg && !string.IsNullOrEmpty (msg) && TopMsgUI.Instance != null)
		{
			TopMsgUI.Instance.Message (TopMsgType.Error, Strings.error_title, msg);
		}
		return true;
	}

	#endregion
}
