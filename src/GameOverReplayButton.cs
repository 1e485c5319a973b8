using UnityEngine;

#pragma warning disable 618

public class GameOverReplayButton : MonoBehaviour
{
    /// <summary>
    /// Replays the run just finished (the current replay data) on this track.
    /// </summary>
    void OnClick()
    {
        if (GameManager.Instance.currentReplayData == null) return;
        GameManager.Instance.CreateReplayGame(GameManager.Instance.currentReplayData);
        GameManager.Instance.LoadGame();
    }
}
