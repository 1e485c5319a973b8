/*
 * Switches between the friends window and the add-friends window. It always opens on the friends
 * window with the invite button hidden.
 */
using UnityEngine;

public class UserFriendsParentUI : MonoBehaviour
{
    [SerializeField]GameObject inviteFriendsButton;
    [SerializeField]GameObject friendsWindow;
    [SerializeField]GameObject addFriendsWindow;

    void OnEnable()
    {
        ShowFriendsWindow();
    }

    public void ShowFriendsWindow()
    {
        inviteFriendsButton.SetActive(false);
        addFriendsWindow.SetActive(false);
        friendsWindow.SetActive(false);
        // Off then on makes the friends window rerun its OnEnable, even if it was already active.
        friendsWindow.SetActive(true);
    }

    public void ShowAddFriendsWindow()
    {
        friendsWindow.SetActive(false);
        addFriendsWindow.SetActive(true);
    }
}
