/*
 * Fills one leaderboard row; a null user hides the row instead.
 */
using UnityEngine;

public class LeaderboardUserNode : MonoBehaviour {

    [SerializeField]
    UILabel rank;

    [SerializeField]
    UILabel username;

    [SerializeField]
    UILabel score;

    [SerializeField]
    UITexture photo;

    [SerializeField]
    GameObject defaultPhoto;

    public void Set(LeaderboardUser user)
    {
        if(user == null)
        {
            gameObject.SetActive(false);
            return;
        }

        // Rank 7 is shown as "7.".
        rank.text = string.Format("{0}.", user.rank);
        username.text = user.username;
        score.text = user.score;
    }

}
