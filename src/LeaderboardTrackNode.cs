/*
 * One track row in the leaderboards list. On enable, it reads its Track from the parent
 * CreatedListNode and picks a leaderboard from the parent UI's selected mode and score type and
 * the track's scene name. A click opens that board's users, or returns to the main view when there
 * is no board.
 */
using UnityEngine;

public class LeaderboardTrackNode : MonoBehaviour {

    [SerializeField]
    private UILabel trackName;

    [SerializeField]
    private UICustomLocalize categoryName;

    [SerializeField]
    private UISprite categoryIcon;

    private GSLeaderboardsUI leaderboardsParent;

    private Leaderboard leaderboard;

    private CreatedListNode node;

    private string icon = "Icon";
    
    private void OnEnable()
    {
        node = GetComponentInParent<CreatedListNode>();
        leaderboardsParent = GetComponentInParent<GSLeaderboardsUI>();
        Track track = (Track)node.GetObject();
        // When no mode is selected, a null mode type is passed to SelectLeaderboard.
        leaderboard = GameManager.Instance.SelectLeaderboard(leaderboardsParent.selectedMode != null ? leaderboardsParent.selectedMode.modeType.Type : null, leaderboardsParent.selectedScoreType, track.sceneName);
        trackName.text = track.trackName;
    }
	
    void Start()
    {
        // Runs once, after the first enable, so the parent list lays itself out with this node in
        // place.
        node.GetParent().Reposition();
    }

    void OnClick()
    {
        if (leaderboard == null)
        {
            // A track without a matching leaderboard sends the UI back to its main view.
            leaderboardsParent.ShowMain();
        }
        else
        {
            leaderboardsParent.ShowUsers(leaderboard.leaderboardId, Custom.ToString(leaderboard.scoreType, false, false));
        }
    }
}
