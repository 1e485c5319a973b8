/*
 * Acts as a global event hub: each static delegate field is a channel that any code can subscribe
 * to with += and raise by invoking it. The fields are plain public static fields, not events, so
 * any caller can also replace every subscriber with = or set one to null. A field with no
 * subscribers is null, so raising it needs a null check such as ?.Invoke. Being static,
 * subscriptions outlive scenes and objects, so a subscriber must remove its handler with -= before
 * it is destroyed or it keeps being called.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// All members are static, so they work without any instance of this component in a scene.
/// </summary>
public class Delegates : MonoBehaviour 
{
	public delegate void LevelStateDelegate(LevelState state);
	public static LevelStateDelegate OnLevelStateChanged;

    public delegate void LapTriggerDelegate(int playerLaps, int levelLaps);
    public static LapTriggerDelegate OnLapTriggered; 
	
    public delegate void BoolDelegate(bool val);
    public static BoolDelegate GarageStatusChangedEvent;
    public static BoolDelegate OnGamePaused;
    public static BoolDelegate OnSoundtrackStateChanged;
    public static BoolDelegate OnSoundFxStateChanged;
    public static BoolDelegate OnUISoundStateChanged;
    public static BoolDelegate OnCameraColorChanged;
    public static BoolDelegate OnCameraDOFChanged;
    public static BoolDelegate OnCameraBloomChanged;
    public static BoolDelegate OnCameraChanged;

    /// <summary>
    /// The defaults belong to the delegate type: raising OnSomethingLoading(true) passes an empty
    /// key and replacement, alpha 1, autoHide true and hideTime 5 to every handler, whatever
    /// defaults the handler's own method declares.
    /// </summary>
    public delegate void LoadingDelegate(bool isLoading, string localizeKey = "", string replacement = "", float panelAlpha = 1.0f, bool autoHide = true, float hideTime = 5.0f);
	public static LoadingDelegate OnSomethingLoading;

	public delegate void RecordingStateDelegate(RecordingState state);
    public static RecordingStateDelegate OnRecordingStateChanged;
    
	public delegate void WithoutParameterDelegate();
    public static WithoutParameterDelegate OnCarRefresh;
    public static WithoutParameterDelegate OnLevelSetted;
    public static WithoutParameterDelegate OnUIChildRecenter;
    public static WithoutParameterDelegate OnSyncCompleted;
    public static WithoutParameterDelegate OnChallengeStarted;
    public static WithoutParameterDelegate OnServerSyncCompleted;
    public static WithoutParameterDelegate OnResolutionChanged;

    public delegate void FloatDelegate(float val);
    public static FloatDelegate OnVolumeChanged;
    
	public delegate void StringDelegate(string val);
    public static StringDelegate OnMenuTitleChanged;

    public delegate void ReplayDelegate(ReplayState state);
    public static ReplayDelegate OnReplayStateChanged;

	/// <summary>
	/// Carries the replay state together with an index into the recording, unlike
	/// OnReplayStateChanged which sends only the state.
	/// </summary>
	public delegate void ReplayTimelineValueChanged(ReplayState state, int recordingIndex);
    public static ReplayTimelineValueChanged OnReplayTimelineValueChanged;
	
	public delegate void FinanceDelegate(PriceType financeType);
	public static FinanceDelegate OnFinanceChanged;

	public delegate void BoolStringDelegate(bool val, string str);

	public static BoolDelegate OnMenuButtonClicked;


	// SOCIAL DELEGATES
	public delegate void AchievementCompleteDelegate(Achievement achievement);
	public delegate void GSDelegate(bool success);

    public static BoolDelegate OnLeaderboardLoaded;
    public static BoolDelegate OnPlayerScoreLoaded;
    public static BoolDelegate OnGameServicesReady;

	public static AchievementCompleteDelegate OnAchievementCompleted;

	public delegate void PurchaseDelegate(PurchaseState state);
	public static PurchaseDelegate OnPurchaseFinished;
	public static BoolDelegate OnStoreRefreshed;
	
    public static BoolDelegate OnLoggedIn;
    
	public delegate void ServiceLoginDelegate(SocialMediaName media, bool success);
	public static ServiceLoginDelegate OnServiceLoggedIn;


	public delegate void CollisionDelegate(Collision collision);


	// Player will finish level, you need to set last lap time and send it to level manager for ghost replay functionality
    public static WithoutParameterDelegate PlayerWillFinishLevel;

    public static WithoutParameterDelegate OnAdWillDisplay;

    public delegate void OyunlarimizDelegate(VOOyun oyun);
    public static OyunlarimizDelegate OyunlarimizButonGoster;
    public static OyunlarimizDelegate OyunlarimizBannerGoster;
}
