/*
 * When clicked, stores this button's score type on the parent leaderboard UI, and opens the track
 * list only for TimeTrial.
 */
using UnityEngine;

public class LeaderboardCategoryButton : MonoBehaviour
{
	[SerializeField] ScoreType category;
	GSLeaderboardsUI leaderboardsParent;
	
	void Awake ()
	{
		leaderboardsParent = GetComponentInParent<GSLeaderboardsUI>();
	}
	
	void OnClick ()
	{
		leaderboardsParent.selectedScoreType = category;
        if (category == ScoreType.TimeTrial)
        {
            leaderboardsParent.ShowTracks();
        }
	}
}
