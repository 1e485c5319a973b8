/*
 * Shows either the logged-in user window or the guest window, based on the server login state. The
 * choice is rechecked on enable and on each login event, then the child grid is repositioned.
 */
using UnityEngine;

public class UserProfileMainUI : MonoBehaviour 
{
	[SerializeField]GameObject userInfoWindow;
	[SerializeField]GameObject guestInfoWindow;
    [SerializeField]GameObject friendsWindow;
    UIGrid grid;

    void OnEnable()
    {
        grid = GetComponentInChildren<UIGrid>();
        Delegates.OnLoggedIn += OnLoggedIn;
        Decide();
    }

    void OnDisable()
    {
        Delegates.OnLoggedIn -= OnLoggedIn;
    }

    void OnLoggedIn(bool isLoggedIn)
    {
        Decide();
    }

    public void Decide()
    {
        // Both windows go off first, so the chosen one is reactivated and its OnEnable runs again.
        userInfoWindow.SetActive(false);
        guestInfoWindow.SetActive(false);
        userInfoWindow.SetActive(GameManager.Instance.IsServerLoggedIn());
        guestInfoWindow.SetActive(!GameManager.Instance.IsServerLoggedIn());
       
        grid.repositionNow = true; 
    }

    /// <summary>
    /// Off then on makes the friends window rerun its OnEnable.
    /// </summary>
    public void RefreshFriends()
    {
        friendsWindow.SetActive(false);
        friendsWindow.SetActive(true);
    }
}
