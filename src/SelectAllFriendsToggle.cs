using UnityEngine;

/// <summary>
/// "Select all" toggle above the challenge friend list: a click flips it and selects or clears
/// every friend in the list. The list sets the toggle's value back when single friends change.
/// </summary>
[RequireComponent(typeof(UIToggle))]
public class SelectAllFriendsToggle : MonoBehaviour
{
	private UIToggle toggle;

	private ChallengeFriendList friendList;

	void Awake()
	{
		toggle = GetComponent<UIToggle>();
		friendList = GetComponentInParent<ChallengeFriendList>();
	}

	private void OnClick()
	{
		if (friendList == null)
		{
			friendList = GetComponentInParent<ChallengeFriendList>();
			if (friendList == null)
			{
				return;
			}
		}

		toggle.value = !toggle.value;
		friendList.SelectAll(toggle.value);
	}
}
