/*
 * Shows the player's own leaderboard row. Each LateUpdate checks whether the first loaded entry is
 * the player's and, if so, shows its rank, name and score. Otherwise, while loading, it shows the
 * profile name with animated dots in the rank and score labels. Once loading has finished without
 * the player's entry, it hides the row and sets those labels to "0".
 */
using UnityEngine;

public class PlayerScoreUI : MonoBehaviour 
{
    [SerializeField]
    private UILabel rank;

    [SerializeField]
    private UILabel username;

    [SerializeField]
    private UILabel score;

    float timer = 0;
    /// <summary>
    /// Counts the dots currently shown, from 0 to 3.
    /// </summary>
    int kacNokta;
    float lastDotTime;

    string dot = ".";

    string str = string.Empty;

    void OnEnable()
    {
        str = string.Empty;
        timer = 0;
    }

    void LateUpdate()
    {        
        // Only index 0 is checked, so the player's row appears only when the first entry is
        // theirs.
        if (GameManager.Instance.leaderboardUsers.Count > 0)
        {
            LeaderboardUser user = GameManager.Instance.leaderboardUsers[0];

            if(user != null && user.playerId.Equals(GameManager.Instance.profile.gs_id))
            {
                transform.GetChild(0).gameObject.SetActive(true);
                rank.text = string.Format("{0}.", user.rank);
                username.text = user.username;
                score.text = user.score;
            }
            else
            {
                DefaultView();
            }       
        }
        else
        {
            DefaultView();
        }
    }

    void DefaultView()
    {
        if (GSLeaderboardsUI.Instance.progressFinished)
        {
            Hide();

            str = "0";
        }
        else
        {
            // A dot is added every 0.5 s: ".", "..", "...". On the reset the string is emptied,
            // but lastDotTime is not updated, so it stays empty for one frame before the next dot
            // is added.
            if (kacNokta == 3 && (Time.time - 0.5f) > lastDotTime)
            {
                kacNokta = 0;
                str = string.Empty;
            }
            else if ((Time.time - 0.5f) > lastDotTime)
            {
                kacNokta++;
                str += dot;
                lastDotTime = Time.time;
            }
        }

        rank.text = str;
        // Falls back to display_name when gs_username is empty.
        username.text = string.IsNullOrEmpty(GameManager.Instance.profile.gs_username) ? GameManager.Instance.profile.display_name : GameManager.Instance.profile.gs_username;
        score.text = str;
    }

    void Hide()
    {
        // Hides the first child; LateUpdate shows it again when the player's entry arrives.
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
