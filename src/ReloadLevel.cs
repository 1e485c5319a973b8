/*
 * Restarts the level on click. It stops all audio and any parent ResultListUI, then reloads. After
 * a game over with an interstitial ready, the ad is shown first and the reload runs as its
 * callback; otherwise the reload runs at once.
 */
using UnityEngine;

#pragma warning disable 618

public class ReloadLevel : MonoBehaviour
{
    void OnClick()
    {
        if (enabled)
        {
            AudioController.Instance.StopAll();

            var resultList = GetComponentInParent<ResultListUI>();
            if (resultList != null)
            {
                resultList.Stop();
            }

            if (LevelManager.Instance.levelState == LevelState.GameOver && AdManager.Instance != null && AdManager.Instance.interstitialReady)
            {
                AdManager.Instance.ShowInterstitial(ReloadLevelAction);
            }
            else
            {
                ReloadLevelAction();
            }
        }
    }

    /// <summary>
    /// Raises the loading screen when anyone is listening, then asks GameManager to load the game.
    /// </summary>
    void ReloadLevelAction()
    {
        if (Delegates.OnSomethingLoading != null)
        {
            Delegates.OnSomethingLoading(true,"LOADING",string.Empty, 1f, false, 5f);        
        }

        GameManager.Instance.LoadGame(0.6f, true);
    }

}
