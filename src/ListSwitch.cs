/*
 * Toggles the leaderboard between friends and all players, and stays disabled until the parent
 * reports progressFinished. Awake sets friendsOnly to false, so the switch starts on all players.
 */
using UnityEngine;

public class ListSwitch : UISwitchButton 
{
    private GSLeaderboardsUI leaderboardsParent;

    private UIButton button;

    public override void Awake()
    {
        button = GetComponent<UIButton>();
        leaderboardsParent = GetComponentInParent<GSLeaderboardsUI>();
        leaderboardsParent.friendsOnly = false;
    }

    void OnEnable()
    {
        // Here active means all players rather than friends only.
        active = !leaderboardsParent.friendsOnly;

        SetState();
    }

    public override void OnClick()
    {
        // sign is taken from the state before base.OnClick runs, and the refresh below uses the
        // state after it.
        sign = active ? 1 : -1;

        base.OnClick();

        leaderboardsParent.RefreshUsersList(active);
    }

    void LateUpdate()
    {
        if(leaderboardsParent == null)
        {            
            button.isEnabled = false;
            return;
        }

        // Checked every frame, so the switch can't be used while the parent's loading is
        // unfinished.
        button.isEnabled = leaderboardsParent.progressFinished;
    }
}
