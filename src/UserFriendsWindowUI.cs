/*
 * Builds the friend list. On enable it clears the child grid and adds one UserFriendNode row per
 * entry in GameManager.friends, each rotated 90 degrees around Z. A login event shows or hides the
 * add button and schedules a rebuild three seconds later.
 */
using UnityEngine;

public class UserFriendsWindowUI : MonoBehaviour
{
    [SerializeField]GameObject friendNodeObj;
    [SerializeField]GameObject addButton;
    UIGrid grid;
    Transform container;

    void OnEnable()
    {
        Delegates.OnLoggedIn += OnLoggedIn;

        // The grid is looked up again on each enable; its transform is the container that rows are
        // cleared from and added to.
        grid = GetComponentInChildren<UIGrid>();
        container = grid.transform;
        Custom.ClearNodes(container);

        CreateFriends();
    }

    void OnDisable()
    {
        Delegates.OnLoggedIn -= OnLoggedIn;
    }

    void CreateFriends()
    {
        bool visible = (GameManager.Instance.friends != null && GameManager.Instance.friends.Count > 0) ? true : false;

        // A null or empty friend list adds no rows.
        if (!visible)
        {
            return;
        }

        for (int i = 0; i < GameManager.Instance.friends.Count; i++)
        {
            GameObject go = Custom.CreateObject(friendNodeObj, container);
            go.transform.localEulerAngles = new Vector3(0, 0, 90);
            UserFriendNode node = go.GetComponent<UserFriendNode>();
            node.Set(GameManager.Instance.friends[i]);
        }
    }

    void OnLoggedIn(bool isLoggedIn)
    {
        if (addButton != null)
        {
            addButton.SetActive(isLoggedIn);
        }
        
        // Cancelling first means quick repeated login events restart the delay instead of queueing
        // several rebuilds.
        CancelInvoke("RefreshList");
        Invoke("RefreshList", 3);
    }

    void RefreshList()
    {
        Custom.ClearNodes(container);
        CreateFriends();
    }
}
