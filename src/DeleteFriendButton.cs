using UnityEngine;

/// <summary>
/// Delete button of a friend row: removes the friend (locally, then on the server) and takes the
/// row out of the list.
/// </summary>
public class DeleteFriendButton : MonoBehaviour
{
	private long friendId;

	private UIButton button;

	void Awake()
	{
		button = GetComponent<UIButton>();
	}

	/// <summary>
	/// A friend already deleted on the server has nothing left to delete, so the button is off.
	/// </summary>
	public void Set(long _friendId, bool deleted)
	{
		friendId = _friendId;
		if (button == null)
		{
			button = GetComponent<UIButton>();
		}
		if (button != null)
		{
			button.isEnabled = !deleted;
		}
	}

	private void OnClick()
	{
		if (button != null)
		{
			if (!button.isEnabled)
			{
				return;
			}
			button.isEnabled = false;//prevent clicking 2 times.
		}

		GameManager.Instance.DeleteFriend(friendId);

		// The row goes at once; the grid closes the gap on its next reposition.
		UserFriendNode node = GetComponentInParent<UserFriendNode>();
		UIGrid grid = GetComponentInParent<UIGrid>();
		if (node != null)
		{
			Destroy(node.gameObject);
		}
		if (grid != null)
		{
			grid.repositionNow = true;
		}
	}
}
