/*
 * Button that uploads local progress to the server. It is clickable only when logged in and the
 * last sync passes the one-hour check, evaluated each time it is enabled. Also declares
 * SyncDisplayData, a plain holder for one side's sync summary.
 */
using UnityEngine;

public class SyncProgressButton : MonoBehaviour
{
    void OnEnable()
    {
        // Evaluated only on enable, so the button's state does not change while it stays visible.
        GetComponent<UIButton>().enabled = (GameManager.Instance.IsServerLoggedIn() && Custom.IsPassTime(GameManager.Instance.profile.last_sync, (60 * 60))) ? true : false;
    }

    void OnClick()
    {
        if (MenuManager.Instance != null)
        {
            MenuManager.Instance.recoverProfileButtonClicked = false;
            // Marks a save sync, so SYNCWindow reopens its progress window when the sync
            // completes.
            MenuManager.Instance.syncProfileButtonClicked = true;
        }
        GameManager.Instance.SendSyncServer(false, ServerSyncType.Write);
    }
}

public class SyncDisplayData
{
    public string userName;
    public int money;
    public int gold;
    public int vehicles;
    public int tracks;
    public string careerProgress;
    public int won;
    public int lose;
}
