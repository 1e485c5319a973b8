// Stand-in for Unity Ads (namespace UnityEngine.Advertisements): ads are never ready, and showing one fails.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode = false)
		{
			isInitialized = true;
			Debug.Log("Unity Ads (stand-in): initialized for game " + gameId + "; no ads are served.");
		}

		/// <summary>No ad ever loads here.</summary>
		public static void Load(string placementId)
		{
			Debug.Log("Unity Ads (stand-in): no ad loaded for placement " + placementId + ".");
		}

		public static bool IsReady(string placementId = null)
		{
			// Always false in this stub, unlike Unity Ads, which gives true once an ad for the
			// placement has loaded.
			return false;
		}

		public static void Show(string placementId = null, ShowOptions showOptions = null)
		{
			Debug.Log("Unity Ads (stand-in): no ad to show for placement " + (placementId ?? "(default)") + ".");
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(ShowResult.Failed);
		}
	}
}
