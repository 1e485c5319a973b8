/*
 * Drives a leaderboard browser made of four panels: main, score types, tracks and users. One panel
 * is shown at a time, and the visited sub-panels are kept in a history stack for GoBack. Choosing
 * a mode skips the steps where the mode offers only one score type or one track. Showing users
 * requests scores from GameManager, and the result arrives through Delegates.OnLeaderboardLoaded
 * while this is enabled. Outside the Menu scene, it opens directly on the current game mode
 * instead of the main panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GSLeaderboardsUI : MonoBehaviour
{
	[SerializeField] private bool ingame;
	[SerializeField] GameObject main;
	[SerializeField] GameObject scoreTypes;
	[SerializeField] GameObject tracks;
	[SerializeField] GameObject users;
	[SerializeField] UICustomLocalize loadingLabel;
	public ScoreType selectedScoreType;
	public string selectedLeaderboardId;
	public string leaderboardTitle;
	
	public bool friendsOnly;
	/// <summary>
	/// Sub-panels in visit order; each Show method adds its panel at most once, and ShowMain
	/// empties the list.
	/// </summary>
	BetterList<GameObject> history = new BetterList<GameObject>();
	
	public static GSLeaderboardsUI Instance;
	[HideInInspector] public ModeCore selectedMode;

	private const string menu = "Menu";

	public bool progressFinished;

	void Awake()
	{
		Instance = this;
		// Any scene other than Menu counts as in game.
		ingame = SceneManager.GetActiveScene().name != menu;
	}

	void OnEnable()
	{
		Delegates.OnLeaderboardLoaded += OnLeaderboardLoaded;
		Instance = this;
		if (!ingame)
		{
			ShowMain();
		}
		else
		{
			SelectMode(GameManager.Instance.currentModeCore);
		}
	}
	
	void OnDisable()
	{
		Delegates.OnLeaderboardLoaded -= OnLeaderboardLoaded;
	}

	/// <summary>
	/// Sets progressFinished. Shows the not-found text when loading failed or when GameManager
	/// holds no users, and hides the label otherwise.
	/// </summary>
	private void OnLeaderboardLoaded(bool succeed)
	{
		progressFinished = true;
		if (!succeed)
		{
			loadingLabel.gameObject.SetActive(true);
			loadingLabel.Localize("leaderboard_not_found");
			return;
		}
		if (GameManager.Instance.leaderboardUsers.Count > 0)
		{
			loadingLabel.gameObject.SetActive(false);
		}
		else
		{
			loadingLabel.gameObject.SetActive(true);
			loadingLabel.Localize("leaderboard_not_found");
		}
	}

	/// <summary>
	/// Hides every panel in the history, drops the last one and re-shows the new last one; with
	/// nothing left it returns to the main panel. For example, history [scoreTypes, users] becomes
	/// [scoreTypes] with scoreTypes visible.
	/// </summary>
	public void GoBack()
	{
		if (history.size > 0)
		{
			foreach (GameObject obj in history)
			{
				obj.SetActive(false);
			}
			history.Pop();
		}

		if (history.size > 0)
		{
			history[history.size - 1].SetActive(true);
		}
		else
		{
		    ShowMain();
		}
	}

	/// <summary>
	/// With one score type and one track, the users list opens directly for the matching
	/// leaderboard. One score type with several tracks opens the track list. Several score types
	/// open the score type list. If no leaderboard matches, it logs and leaves the panels
	/// unchanged.
	/// </summary>
	public void SelectMode(ModeCore _mode)
	{
		selectedMode = _mode;

        if (_mode.leaderboardScoreTypes.Length == 1)
		{
            selectedScoreType = _mode.leaderboardScoreTypes[0];
            if (_mode.trackInfos.Length == 1)
			{
                Leaderboard lb = GameManager.Instance.SelectLeaderboard(_mode.modeType.Type, _mode.leaderboardScoreTypes[0], _mode.trackInfos[0].trackObj.m_track.sceneName);
				
                if (lb == null)
				{
                    Debug.Log("Leaderboard yok: " + _mode.modeType.Type + " " + _mode.leaderboardScoreTypes[0] + " " + _mode.trackInfos[0].trackObj.m_track.sceneName);
					return;
				}
                ShowUsers(lb.leaderboardId, _mode.title.GetLocalizeStr());
			}
			else
			{
				ShowTracks();
			}
		}
		else
		{
			ShowScoreTypes();
		}
	}
	
	public void ShowMain()
	{
		selectedMode = null;
		selectedLeaderboardId = string.Empty;
		history.Clear();
		tracks.SetActive(false);
		scoreTypes.SetActive(false);
		users.SetActive(false);
		main.SetActive(true);
	}
	
	public void ShowScoreTypes()
	{
		if (!history.Contains(scoreTypes))
		{
			history.Add(scoreTypes);
		}
		users.SetActive(false);
		main.SetActive(false);
		tracks.SetActive(false);
		scoreTypes.SetActive(true);
	}

	public void ShowTracks()
	{
		if (!history.Contains(tracks))
		{
			history.Add(tracks);
		}
		scoreTypes.SetActive (false);
		users.SetActive(false);
		main.SetActive(false);
		tracks.SetActive(true);
	}
	
	/// <summary>
	/// Stores the id and title, clears progressFinished and requests the scores, passing
	/// friendsOnly along.
	/// </summary>
	public void ShowUsers(string leaderboardId, string _title)
	{
		if (!history.Contains(users))
		{
			history.Add(users);
		}

		leaderboardTitle = _title;
		progressFinished = false;
		selectedLeaderboardId = leaderboardId;
		main.SetActive(false);
		scoreTypes.SetActive(false);
		tracks.SetActive(false);
		// The users panel is switched off before the request and back on after it, so its disable
		// and enable handlers run again for the new leaderboard.
		users.SetActive(false);
		loadingLabel.Localize("Loading...");
		
		GameManager.Instance.GS_RetrieveScores(selectedLeaderboardId, friendsOnly);

		users.SetActive(true);
	}

	void AutoFinish()
	{
		// Reports a failed load through the same delegate that GameManager results use.
		Delegates.OnLeaderboardLoaded.Invoke(false);
	}

	/// <summary>
	/// Sets friendsOnly to the opposite of _global and reloads the current leaderboard with it.
	/// </summary>
	public void RefreshUsersList(bool _global)
	{
		friendsOnly = !_global;
		ShowUsers(selectedLeaderboardId, leaderboardTitle);
	}

	void LateUpdate()
	{
		// Each frame, this shows the loading label exactly when there are no leaderboard users,
		// overriding the visibility set in OnLeaderboardLoaded; the label keeps the text from its
		// last Localize call.
		loadingLabel.gameObject.SetActive(GameManager.Instance.leaderboardUsers.Count == 0);
	}
}
