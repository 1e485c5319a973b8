/*
 * A scene singleton that holds the level's UI objects and switches them as the level moves through
 * its steps. These steps are the intro, round start, get ready, go, in-game HUD, checkpoint and
 * overtake pop-ups, time up, round or bonus results, and game over. Level state, pause and car
 * refresh arrive through Delegates while the component is enabled; other scripts call the public
 * methods for the remaining steps. Bonus stages swap the normal HUD and round banner for their
 * bonus versions. At Awake it shows a cache object for one second, shows the intro and enables the
 * control layout chosen in options.
 */
using UnityEngine;

public class LevelUIs : MonoBehaviour
{
    #region public fields
    /// <summary>
    /// Set in Awake to the LevelUIs that woke most recently.
    /// </summary>
    public static LevelUIs Instance;
    #endregion

    /// <summary>
    /// Activated in Awake and hidden one second later by CachedObjects.
    /// </summary>
    [SerializeField]
    private GameObject cacheObjects;
    [SerializeField]
    private Intro intro;
    #region ingame object
    [SerializeField]
    private GameObject blackOverlay;
    [SerializeField]
    private GameObject counterWindow;
    #endregion

    #region round screen objects
    [SerializeField]
    private GameObject roundWillStartObj;
    [SerializeField]
    private GameObject bonusWillStartObj;
    [SerializeField]
    private ScaleTweener getReadyObj;
    [SerializeField]
    private GameObject startObj;
    [SerializeField]
    private GameObject timeUpPanel;
    [SerializeField]
    private GameObject hitsUI;
    [SerializeField]
    private GameObject gameOverPanel;
    [SerializeField]
    private GameObject roundResultsPanel;
    [SerializeField]
    private GameObject bonusResults;
    #endregion

    #region ui buttons
    [SerializeField]
    private GameObject ingamePanel;
    /// <summary>
    /// One layout per control option; the index of each layout matches the numeric value of
    /// options.ctrl.
    /// </summary>
    [SerializeField]
    private GameObject[] controls;
    [SerializeField]
    private GameObject wrongWay;
    #endregion

    #region checkpoint time ui
    [SerializeField]
    private ExtendedTimeWindow extendedTime;
    #endregion

    #region opponent overtake window
    [SerializeField]
    private OvertakedWindow overtakedWindow;
    #endregion

    #region cup objects
    [SerializeField]
    private GameObject cups;
    #endregion

    #region hud
    [SerializeField]
    private GameObject hud;
    [SerializeField]
    private GameObject bonusHud;
    [SerializeField]
    private ControlButtonChooser controlChooser;
    #endregion

    public BonusScoreTextUI dubaTextUI;

    /// <summary>
    /// Last state received from OnLevelStateChanged.
    /// </summary>
    private LevelState levelState;

    /// <summary>
    /// TimeUp sets this to true and GameOver sets it back to false.
    /// </summary>
    private bool timeout = false;

    /// <summary>
    /// Method name passed to Invoke. It must match CachedObjects exactly, or the cache object is
    /// never hidden.
    /// </summary>
    const string cachedFunc = "CachedObjects";

    #region Methods
    #region Delegates

    /// <summary>
    /// Each subscription has a matching removal in OnDisable, so the static delegates do not call a
    /// disabled or destroyed UI.
    /// </summary>
    private void OnEnable()
    {
        Delegates.OnGamePaused += OnGamePaused;
        Delegates.OnLevelStateChanged += OnLevelStateChanged;
        Delegates.OnCarRefresh += OnCarRefresh;
    }

    private void OnDisable()
    {
        Delegates.OnGamePaused -= OnGamePaused;
        Delegates.OnLevelStateChanged -= OnLevelStateChanged;
        Delegates.OnCarRefresh -= OnCarRefresh;
    }

    #endregion

    #region Round UI Methods
    /// <summary>
    /// Initialize resets every panel through LevelSetted. Any state other than Timeout hides the
    /// time-up panel, so that panel stays up only during Timeout.
    /// </summary>
    private void OnLevelStateChanged(LevelState _state)
    {
        if (_state.Equals(LevelState.Initialize))
        {
            LevelSetted();
        }
        if (!_state.Equals(LevelState.Timeout))
        {
            timeUpPanel.SetActive(false);
        }
        levelState = _state;
    }

    /// <summary>
    /// isBonusStage decides which banner shows; the two banners are never shown together.
    /// </summary>
    public void OnRoundWillStart()
    {
        roundWillStartObj.SetActive(!LevelManager.Instance.isBonusStage);
        bonusWillStartObj.SetActive(LevelManager.Instance.isBonusStage);
        AudioController.Instance.RoundIn();
    }
    void PlayRoundOut()
    {
        AudioController.Instance.RoundOut();
    }

    public void OnGetReady()
    {
        getReadyObj.gameObject.SetActive(true);
        hud.SetActive(!LevelManager.Instance.isBonusStage);
        bonusHud.SetActive(LevelManager.Instance.isBonusStage);
        ingamePanel.SetActive(true);
        AudioController.Instance.GetReady();
    }

    public void GameStarted()
    {
        startObj.SetActive(true);
        AudioController.Instance.Go();
        // The get-ready banner is tweened out only if it is still showing, so a start without a
        // get-ready step skips the tween.
        if (getReadyObj.gameObject.activeInHierarchy)
        {
            getReadyObj.Tween(false);
        }
    }

    public void WonCup()
    {
        ingamePanel.SetActive(false);
    }

    /// <summary>
    /// Bonus results and round results are mutually exclusive; RoundFinished below sets the
    /// opposite pair.
    /// </summary>
    public void BonusStageFinished()
    {
        ingamePanel.SetActive(false);
        blackOverlay.SetActive(true);
        bonusResults.SetActive(true);
        roundResultsPanel.SetActive(false);
    }

    public void RoundFinished()
    {
        ingamePanel.SetActive(false);
        blackOverlay.SetActive(true);
        bonusResults.SetActive(false);
        roundResultsPanel.SetActive(true);
    }

    public void ShowFinishOverlay()
    {
        ingamePanel.SetActive(false);
    }

    #endregion

    #region Options UI
    /// <summary>
    /// Returns to play with the counter window shown, so the black overlay is cleared and the HUD
    /// matches the stage type.
    /// </summary>
    public void ShowCounter()
    {
        blackOverlay.SetActive(false);
        hud.SetActive(!LevelManager.Instance.isBonusStage);
        bonusHud.SetActive(LevelManager.Instance.isBonusStage); 
        ingamePanel.SetActive(true);
        counterWindow.SetActive(true);
    }
    #endregion

    #region delegates

    /// <summary>
    /// The overlay and the in-game panel always take opposite states here.
    /// </summary>
    void OnGamePaused(bool isPaused)
    {
        ingamePanel.SetActive(!isPaused);
        blackOverlay.SetActive(isPaused);
    }

    /// <summary>
    /// Called from TapToPlay's OnEnable to show the in-game panel before the game is unpaused.
    /// </summary>
    public void PrepareForUnpause()
    {
        ingamePanel.SetActive(true);
    }

    #endregion


    #region UI methods

    void Awake()
    {
        // Instance is assigned before StartUIs, so code reached from there can already use the
        // singleton.
        Instance = this;
        StartUIs();
        cacheObjects.SetActive(true);
        // Hides the cache object after 1 second through CachedObjects.
        Invoke(cachedFunc, 1f);
    }

    void CachedObjects()
    {
        cacheObjects.SetActive(false);
    }

    void StartUIs()
    {
        blackOverlay.SetActive(false);
        intro.gameObject.SetActive(true);
        SetCtrl();
        SetCtrlType();
    }

    void OnCarRefresh()
    {
        intro.gameObject.SetActive(true);
        intro.Refresh();
    }

    /// <summary>
    /// Hides every round, result, counter and pop-up panel and restarts the intro. Cups show only
    /// when results exist and hold at least one cup.
    /// </summary>
    public void LevelSetted()
    {
        bonusWillStartObj.SetActive(false);
        roundWillStartObj.SetActive(false);
        getReadyObj.gameObject.SetActive(false);
        startObj.SetActive(false);
        roundResultsPanel.SetActive(false);
        blackOverlay.SetActive(false);
        timeUpPanel.SetActive(false);
        ingamePanel.SetActive(false);
        bonusResults.SetActive(false);

        counterWindow.SetActive(false);
        extendedTime.gameObject.SetActive(false);
        overtakedWindow.gameObject.SetActive(false);

        intro.gameObject.SetActive(true);
        intro.OnLevelSetted();
        ShowCups(LevelManager.Instance.results != null && LevelManager.Instance.results.cups.Count > 0);
    }

    public void ShowCups(bool show)
    {
        cups.SetActive(show);
    }

    public void Overtaked(int combo, int pts)
    {
        // The window is activated before FadeIn receives the combo and points.
        overtakedWindow.gameObject.SetActive(true);
        overtakedWindow.FadeIn(combo, pts);
    }

    public void OvertakeFinished()
    {
        overtakedWindow.FadeOut();
    }

    public void OvertakeWillFinished()
    {
        overtakedWindow.WillFinished();
    }

    public void PassCheckpoint(float _extendedTime)
    {
        extendedTime.gameObject.SetActive(true);
        extendedTime.FadeIn(_extendedTime);
    }

    /// <summary>
    /// Shows the time-up panel over the black overlay and hides the in-game controls.
    /// </summary>
    public void TimeUp()
    {
        blackOverlay.SetActive(true);
        ingamePanel.SetActive(false);
        timeUpPanel.SetActive(true);
        timeout = true;
        AudioController.Instance.TimeUp();
    }

    /// <summary>
    /// Lowers the soundtrack and keeps the black overlay, but takes the time-up panel away.
    /// </summary>
    public void ShowTryAgainPanel()
    {
        AudioController.Instance.DecreaseLevelSoundtrackVolume();
        blackOverlay.SetActive(true);
        timeUpPanel.SetActive(false);
    }

    public void ChangeTryAgainPurchaseMode()
    {
        Debug.Log("ChangeTryAgainPurchaseMode");
        timeUpPanel.GetComponent<TimeUpWindowUI>().ChangeToPurchaseMode();
    }

    /// <summary>
    /// Hides every other panel so that only the game-over panel shows over the overlay, and resets
    /// timeout.
    /// </summary>
    public void GameOver()
    {
        AudioController.Instance.DecreaseLevelSoundtrackVolume();
        blackOverlay.SetActive(true);
        ingamePanel.SetActive(false);
        timeUpPanel.SetActive(false);
        roundResultsPanel.SetActive(false);
        gameOverPanel.SetActive(true);
        bonusResults.SetActive(false);
        timeout = false;
    }

    #endregion

    #region user check
    public void WarnWrongUser()
    {
        Custom.DebugLog("Bu kullanıcı ile giriş yapamazsın, daha önce başka bir kullanıcı ile senkronizasyonun gerçekleşti");
    }
    #endregion

    #region control methods

    public void SetCtrlType()
    {
        controlChooser.Set();
    }

    /// <summary>
    /// Skipped when GameManager is missing. With ctrl equal to 1, only controls[1] is active and
    /// all others are off; a value outside the array leaves every layout off.
    /// </summary>
    public void SetCtrl()
    {
        if (GameManager.Instance == null)
        {
            return;
        }

        for (int i = 0; i < controls.Length; i++)
        {
            controls[i].SetActive(i == (int)GameManager.Instance.options.ctrl);
        }
    }
    #endregion

    #region wrongway
    public void WrongWay(bool isWrong)
    {
        wrongWay.SetActive(isWrong);
    }
    #endregion
    #endregion
}
