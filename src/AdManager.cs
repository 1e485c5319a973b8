using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Boot-scene ad service over Unity Ads: loads the interstitial and the rewarded video on request
/// and tells the race whether one of them can be shown. When no ad is ready the callers take
/// their no-ad branch (revive with money, reload without an ad).
/// </summary>
public class AdManager : MonoBehaviour
{
	public static AdManager Instance;

	[SerializeField]
	private string gameId = string.Empty;

	[SerializeField]
	private string interstitialPlacementId = "video";

	[SerializeField]
	private string rewardedPlacementId = "rewardedVideo";

	[SerializeField]
	private bool testMode;

	/// <summary>
	/// True while an interstitial is on screen, so a second show cannot start over it.
	/// </summary>
	private bool showing;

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

	/// <summary>
	/// An interstitial can be shown only when its placement has loaded and none is showing.
	/// </summary>
	public bool interstitialReady
	{
		get
		{
			return !showing && Advertisement.isInitialized && Advertisement.IsReady(interstitialPlacementId);
		}
	}

	/// <summary>
	/// The time-up window offers a free revive only when a rewarded video has loaded.
	/// </summary>
	public bool willShowRewardedVideo
	{
		get
		{
			return !showing && Advertisement.isInitialized && Advertisement.IsReady(rewardedPlacementId);
		}
	}

	public void RequestInterstitial()
	{
		Request(interstitialPlacementId);
	}

	public void RequestRewardedVideo()
	{
		Request(rewardedPlacementId);
	}

	/// <summary>
	/// Shows the interstitial and runs onFinished when it closes, whatever its result. Without a
	/// ready ad onFinished runs at once, so the caller's action is never lost.
	/// </summary>
	public void ShowInterstitial(Action onFinished)
	{
		Show(interstitialPlacementId, interstitialReady, result =>
		{
			if (onFinished != null)
			{
				onFinished();
			}
		});
	}

	/// <summary>
	/// Shows the rewarded video and reports whether it was watched to the end: a skipped or failed
	/// video, or none ready, reports false.
	/// </summary>
	public void ShowRewardedVideo(Action<bool> onFinished)
	{
		Show(rewardedPlacementId, willShowRewardedVideo, result => onFinished(result == ShowResult.Finished));
	}

	/// <summary>
	/// Shows the placement's ad and reports its result when it closes; without a ready ad the
	/// result is Failed at once.
	/// </summary>
	private void Show(string placementId, bool ready, Action<ShowResult> onClosed)
	{
		if (!ready)
		{
			Custom.DebugLog("AD MANAGER: no ad ready for " + placementId);
			onClosed(ShowResult.Failed);
			return;
		}

		showing = true;
		if (Delegates.OnAdWillDisplay != null)
		{
			Delegates.OnAdWillDisplay();
		}

		ShowOptions options = new ShowOptions();
		options.resultCallback = (ShowResult result) =>
		{
			showing = false;
			Custom.DebugLog("AD MANAGER: " + placementId + " closed: " + result);
			onClosed(result);
		};
		Advertisement.Show(placementId, options);
	}

	/// <summary>
	/// Initializes Unity Ads on the first request, then asks the placement to load.
	/// </summary>
	private void Request(string placementId)
	{
		if (string.IsNullOrEmpty(gameId))
		{
			Custom.DebugLog("AD MANAGER: no game id, ads are off");
			return;
		}

		if (!Advertisement.isInitialized)
		{
			Advertisement.Initialize(gameId, testMode);
		}
		Advertisement.Load(placementId);
	}
}
