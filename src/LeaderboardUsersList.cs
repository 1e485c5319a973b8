/*
 * While enabled, fills the grid with a row per entry in GameManager.leaderboardUsers each time a
 * leaderboard load succeeds. The grid is cleared on each enable. The event subscription lasts only
 * from OnEnable to OnDisable.
 */
using UnityEngine;

public class LeaderboardUsersList : MonoBehaviour {

    [SerializeField]
    GameObject leaderboardUserNode;

    [SerializeField]
    UIGrid grid;

    void Awake()
    {
        grid = GetComponentInChildren<UIGrid>();
    }

    void OnEnable()
    {
        try
        {
            // Any exception from clearing is ignored, so the subscription below still happens.
            Custom.ClearNodes(grid.transform);
        }
        catch
        {

        }

        Delegates.OnLeaderboardLoaded += OnLeaderboardLoaded;
    }

    void OnDisable()
    {
        Delegates.OnLeaderboardLoaded -= OnLeaderboardLoaded;
    }

    void OnLeaderboardLoaded(bool success)
    {
        if (!success)
        {
            return;
        }

        if (grid == null)
        {
            // The grid is looked up again in case none was found in Awake.
            grid = GetComponentInChildren<UIGrid>();
        }

        if (grid == null)
        {
            return;
        }

        if (GameManager.Instance.leaderboardUsers != null)
        {
            for (int i = 0; i < GameManager.Instance.leaderboardUsers.Count; i++)
            {
                LeaderboardUser user = GameManager.Instance.leaderboardUsers[i];

                // The player's own entry is skipped here; PlayerScoreUI shows it separately.
                if (user.playerId.Equals(GameManager.Instance.profile.gs_id))
                {
                    continue;
                }

                GameObject obj = Custom.CreateObject(leaderboardUserNode, grid.transform);

                LeaderboardUserNode node = obj.GetComponent<LeaderboardUserNode>();
                node.Set(user);

                // Each row takes the prefab's local rotation.
                obj.transform.localRotation = leaderboardUserNode.transform.localRotation;
            }
        }
    }
}
