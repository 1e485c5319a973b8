/*
 * Drives the cloud sync screen, which has two sub-windows: one for saving progress and one for
 * recovering it. Each time it is enabled it requests a remote data summary, subscribes to
 * sync-completed and login events, and resets to the save window; disabling unsubscribes.
 * OpenRecover, SaveProgress and StartRecover record the chosen action in two MenuManager flags and
 * log in first when needed. Otherwise they start the server request, or refuse it with a countdown
 * message when the last sync is too recent. When a sync completes, the flags decide which
 * sub-window reopens and are then cleared.
 */
using UnityEngine;

public class SYNCWindow : MonoBehaviour
{
    [SerializeField]GameObject progressWindow;
    [SerializeField]GameObject recoverWindow;
    UICenterOnChild centerOnChild;
    Transform trans;
    /// <summary>
    /// Caches this object's Transform on first access.
    /// </summary>
    Transform m_transform
    {
        get
        {
            if (trans == null)
            {
                trans = transform;
            }
            return trans;
        }
    }

    void Awake()
    {
        // Nearest ancestor UICenterOnChild; a completed sync scrolls it to this window.
        centerOnChild = GetComponentInParent<UICenterOnChild>();
    }

    void OnEnable()
    {
        GameManager.Instance.GetRemoteDataSummary();
        Delegates.OnServerSyncCompleted += OnServerSyncCompleted;
        Delegates.OnLoggedIn += OnLoggedIn;
        // Clears both flags and shows the save window every time the screen opens.
        GoBack();
    }

    void OnDisable()
    {
        Delegates.OnServerSyncCompleted -= OnServerSyncCompleted;
        Delegates.OnLoggedIn -= OnLoggedIn;
    }

    /// <summary>
    /// Hides the loading indicator, scrolls to this window and shows the completion message. It
    /// then reopens the sub-window picked by the flags and clears them only afterwards, because
    /// RefreshWindows reads them.
    /// </summary>
    void OnServerSyncCompleted()
    {
        if (Delegates.OnSomethingLoading != null)
        {
            Delegates.OnSomethingLoading(false);
        }

        centerOnChild.CenterOn(m_transform);

        if (TopMsgUI.Instance != null)
        {
            TopMsgUI.Instance.Message(TopMsgType.Info, "OKAY", "sync_completed_msg");
        }
        RefreshWindows();
        MenuManager.Instance.recoverProfileButtonClicked = false;
        MenuManager.Instance.syncProfileButtonClicked = false;
    }

    /// <summary>
    /// Only hides the loading indicator.
    /// </summary>
    void OnLoggedIn(bool isLoggedIn)
    {
        if (Delegates.OnSomethingLoading != null)
        {
            Delegates.OnSomethingLoading(false);
        }
    }

    void RefreshWindows()
    {
        // Switching the target off before on makes its OnEnable run again, so its contents refresh
        // even if it was already open.
        if (MenuManager.Instance.recoverProfileButtonClicked)
        {
            progressWindow.SetActive(false);
            recoverWindow.SetActive(false);
            recoverWindow.SetActive(true);
        }
        else if (MenuManager.Instance.syncProfileButtonClicked)
        {
            progressWindow.SetActive(false);
            recoverWindow.SetActive(false);
            progressWindow.SetActive(true);
        }
    }

    /// <summary>
    /// When not logged in, shows the loading indicator and starts a login. When logged in, it opens
    /// the recover window directly for a recent remote sync, or else asks the server for the remote
    /// progress.
    /// </summary>
    public void OpenRecover()
    {
        MenuManager.Instance.recoverProfileButtonClicked = true;
        MenuManager.Instance.syncProfileButtonClicked = false;

        bool isLoggedIn = GameManager.Instance.IsServerLoggedIn();
        if (!isLoggedIn)
        {
            if (Delegates.OnSomethingLoading != null)
            {
                Delegates.OnSomethingLoading(true, "connecting_to_server");
            }
            GameManager.Instance.Login();
        }
        else
        {
            // The remote summary must exist and have a positive last_sync that Custom.IsPassTime
            // does not report as older than 60*60*24 = 86400 seconds.
            if (GameManager.Instance.remoteDataSummary != null && GameManager.Instance.remoteDataSummary.last_sync > 0 && !Custom.IsPassTime(GameManager.Instance.remoteDataSummary.last_sync, 60 * 60 * 24))
            {
                progressWindow.SetActive(false);
                recoverWindow.SetActive(true);
            }
            else
            {
                GameManager.Instance.GetRemoteProgress();
            }
        }
    }

    /// <summary>
    /// Marks a save request. When not logged in it only starts a login, with no loading indicator.
    /// Otherwise it sends a Write sync if isSyncTimeExpired allows it, or clears the save flag and
    /// shows the wait message.
    /// </summary>
    public void SaveProgress()
    {
        MenuManager.Instance.recoverProfileButtonClicked = false;
        MenuManager.Instance.syncProfileButtonClicked = true;

        bool isLoggedIn = GameManager.Instance.IsServerLoggedIn();
        if (!isLoggedIn)
        {
            GameManager.Instance.Login();
        }
        else
        {
            if (Delegates.OnSomethingLoading != null)
            {
                Delegates.OnSomethingLoading(true, "connecting_to_server");
            }
            if (isSyncTimeExpired())
            {
                GameManager.Instance.SendSyncServer(false, ServerSyncType.Write);
            }
            else
            {
                MenuManager.Instance.syncProfileButtonClicked = false;
                ShowServerBusyMessage();
            }
        }
    }

    /// <summary>
    /// Same gate as SaveProgress, except the allowed action is GameManager.Recover and a refusal
    /// clears the recover flag.
    /// </summary>
    public void StartRecover()
    {
        MenuManager.Instance.recoverProfileButtonClicked = true;
        MenuManager.Instance.syncProfileButtonClicked = false;

        bool isLoggedIn = GameManager.Instance.IsServerLoggedIn();
        if (!isLoggedIn)
        {
            GameManager.Instance.Login();
        }
        else
        {
            if (Delegates.OnSomethingLoading != null)
            {
                Delegates.OnSomethingLoading(true, "connecting_to_server");
            }
            if (isSyncTimeExpired())
            {
                GameManager.Instance.Recover();
            }
            else
            {
                MenuManager.Instance.recoverProfileButtonClicked = false;
                ShowServerBusyMessage();
            }
        }
    }

    /// <summary>
    /// Resets both flags and returns to the save window; OnEnable also calls it every time.
    /// </summary>
    public void GoBack()
    {
        MenuManager.Instance.syncProfileButtonClicked = false;
		MenuManager.Instance.recoverProfileButtonClicked = false;

        progressWindow.SetActive(true);
        recoverWindow.SetActive(false);
    }

    void UploadSucceed()
    {
        if (TopMsgUI.Instance != null)
        {
            TopMsgUI.Instance.Message(TopMsgType.Info, "OKAY", "challenge_draw_result_msg");
        }
    }

    /// <summary>
    /// Passes the local profile's last_sync and GameManager.serverSyncTime to Custom.IsPassTime.
    /// SaveProgress and StartRecover send requests only when it returns true.
    /// </summary>
    bool isSyncTimeExpired()
    {
        return Custom.IsPassTime(GameManager.Instance.profile.last_sync, GameManager.Instance.serverSyncTime);
    }

    void ShowServerBusyMessage()
    {
        if (Delegates.OnSomethingLoading != null)
        {
            Delegates.OnSomethingLoading(false);
        }
        if (TopMsgUI.Instance != null)
        {
            // Remaining wait is serverSyncTime minus the time since the last local sync. For
            // example, a limit of 3600 with 1000 elapsed leaves 2600, which ToReadableTime formats
            // for the message.
            long elapsedTime = Custom.ToInt32(Custom.UtcTimestampNow() - GameManager.Instance.profile.last_sync);
            long remainingTime = GameManager.Instance.serverSyncTime - elapsedTime;
            TopMsgUI.Instance.Message(TopMsgType.Error, "sorry_title", "server_bussy_msg", Custom.ToReadableTime(remainingTime));
        }
    }
}
