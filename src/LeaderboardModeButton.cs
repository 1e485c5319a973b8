/*
 * Opens the distance leaderboard for a game mode. The id comes from the serialized field; if that
 * is empty, the id is looked up on first use and stored there. Inside a level (when LevelManager
 * exists), the running mode is used; otherwise the serialized Mode type is used.
 */
using TypeReferences;
using UnityEngine;

public class LeaderboardModeButton : MonoBehaviour
{

    [SerializeField] private string m_leaderId;
    /// <summary>
    /// If no leaderboard matches, the field stays empty, so the search runs again on every click.
    /// </summary>
    private string leaderboardId { get { if (string.IsNullOrEmpty(m_leaderId)) { m_leaderId = FindLeaderboard(); } return m_leaderId; } }

    [ClassExtends(typeof(Mode))]
    [SerializeField]
    ClassTypeReference mode;

    private string FindLeaderboard()
    {
        string modeString = string.Empty;

        if (LevelManager.Instance != null)
        {
            modeString = GameManager.Instance.currentGameMode.ToString();
        }
        else
        {
            modeString = mode.Type.ToString();
        }

        foreach (Leaderboard leaderboard in GameManager.Instance.leaderboards)
        {
            // The first leaderboard whose mode string equals the mode's ToString and whose score
            // type is Distance wins.
            if (leaderboard.mode.Equals(modeString) && leaderboard.scoreType.Equals(ScoreType.Distance))
            {
                return leaderboard.leaderboardId;
            }
        }

        return string.Empty;
    }

    private void OnClick()
    {
        GameManager.Instance.ShowLeaderboard(leaderboardId);
    }
}
