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
		if (!interstitialReady)
		{
			Custom.DebugLog("AD MANAGER: no interstitial ready");
			if (onFinished != null)
			{
				onFinished();
			}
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
			Custom.DebugLog("AD MANAGER: interstitial closed: " + result);
			if (onFinished != null)
			{
				onFinished();
			}
		};
		Advertisement.Show(interstitialPlacementId, options);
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
