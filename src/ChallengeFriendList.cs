/*
 * Keeps the list of friend ids chosen to receive a challenge. ChallengeFriendNode rows feed it
 * through Toggle when they are enabled or clicked, and a select-all control feeds it through
 * SelectAll. Toggle adds or removes one id without making duplicates, then sets the select-all
 * toggle to on only when every row is chosen. SendChallenge passes the ids to GameManager, or
 * shows an error message when none are chosen. Each change asks the CreateNodeList on the same
 * object to reposition the rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeFriendList : MonoBehaviour
{
    /// <summary>
    /// Rows this list acts on. If it is empty when SelectAll runs, it is filled from the child
    /// ChallengeFriendNode components. Toggle compares its length with the number of chosen ids.
    /// </summary>
    public ChallengeFriendNode[] nodes;

    private CreateNodeList nodeListCreator;

    private UIToggle selectAllToggle;

    /// <summary>
    /// Chosen friend ids. Toggle keeps each id at most once, and SelectAll replaces the whole list.
    /// </summary>
    public List<long> friendIds = new List<long>();

    void Awake()
    {
        nodeListCreator = GetComponent<CreateNodeList>();
    }

    void OnEnable()
    {
        // CreateNodeList is optional; without it the rows are not repositioned.
        if (nodeListCreator)
        {
            nodeListCreator.Reposition();
        }
    }

    void Start()
    {
        // If no select-all toggle is found among the children, selectAllToggle stays null and
        // Toggle skips syncing it.
        SelectAllFriendsToggle selectAll = GetComponentInChildren<SelectAllFriendsToggle>();
        if (selectAll!=null)
        {
            selectAllToggle = selectAll.GetComponent<UIToggle>();
        }
    }

    public void SelectAll(bool selected)
    {
        if (nodes==null || nodes.Length==0)
        {
            nodes = GetComponentsInChildren<ChallengeFriendNode>();
        }

        if (nodes==null || nodes.Length==0)
        {
            Debug.Log("nodes yok");
            return;
        }

        // The list is rebuilt from scratch. With 3 rows, SelectAll(true) leaves 3 ids and
        // SelectAll(false) leaves none.
        friendIds = new List<long>();
        foreach (var node in nodes)
        {
            // Select sets the row's toggle without calling back into Toggle, so the ids are
            // collected here instead.
            long id = node.Select(selected);
            
            if (selected)
            {
                friendIds.Add(id);
            }
        }

        if (nodeListCreator)
        {
            nodeListCreator.Reposition();
        }
    }

    public void SendChallenge()
    {
        if (friendIds.Count>0)
        {
            GameManager.Instance.AddChallengedUsers(friendIds);
        }
        else if (TopMsgUI.Instance!=null)
        {
            TopMsgUI.Instance.Message(TopMsgType.Error,"error_title","select_challenged_friends_msg",string.Empty,true);
        }
    }

    /// <summary>
    /// Called by rows with their new state. A repeated add or a remove of an absent id returns
    /// early, before the select-all sync.
    /// </summary>
    public void Toggle(bool selected,long friendId)
    {
        Debug.Log(selected);

        if (nodeListCreator)
        {
            nodeListCreator.Reposition();
        }

        if (selected)
        {
            if (friendIds.Contains(friendId))
            {
                return;
            }

            friendIds.Add(friendId);
        }
        else
        {
            if (!friendIds.Contains(friendId))
            {
                return;
            }

            friendIds.Remove(friendId);
        }

        if (selectAllToggle==null)
        {
            return;
        }

        // With 4 rows and 4 chosen ids the select-all toggle turns on; removing one id leaves 3,
        // which turns it off.
        if (friendIds.Count == nodes.Length)
        {
            selectAllToggle.value = true;
        }
        else 
        {
            selectAllToggle.value = false;
        }
    }
}
