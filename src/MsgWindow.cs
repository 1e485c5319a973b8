using UnityEngine;
using Message = GameManager.Message;

/// <summary>
/// The inbox window: the message list (MsgList) and the view of one opened message with its
/// action button. Opening a message marks it read; its action button deletes it afterwards.
/// </summary>
public class MsgWindow : MonoBehaviour
{
	public static MsgWindow Instance;

	/// <summary>
	/// The scroll view of the list; rows pass their drags on to it (MsgLine).
	/// </summary>
	public UIScrollView parentScrolView;

	[SerializeField]
	private GameObject listView;

	[SerializeField]
	private GameObject msgView;

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel msgLabel;

	[SerializeField]
	private UILabel dateLabel;

	[SerializeField]
	private MsgActionButton actionButton;

	private MsgType currentType;
	private bool hasCurrent;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The inbox always opens on its list.
	/// </summary>
	void OnEnable()
	{
		Instance = this;
		ShowList(false);
	}

	/// <summary>
	/// Opens the message of this type in the message view and marks it read. A type that has no
	/// message any more leaves the list as it is.
	/// </summary>
	public void ReadMsg(MsgType _type)
	{
		Message msg;
		if (!GameManager.Instance.messages.TryGetValue(_type, out msg))
		{
			return;
		}

		currentType = _type;
		hasCurrent = true;
		GameManager.Instance.SetMsgRead(_type);

		// The view is shown first: the action button finds its label only while it is active.
		if (listView != null)
		{
			listView.SetActive(false);
		}
		if (msgView != null)
		{
			msgView.SetActive(true);
		}

		if (titleLabel != null)
		{
			titleLabel.text = Custom.GetLocalizeStr(msg.title);
		}
		if (msgLabel != null)
		{
			// Built the same way as the list row: each key localized with its values, in order.
			msgLabel.text = string.Empty;
			foreach (var kv in msg.messages)
			{
				msgLabel.text += Custom.GetLocalizeStr(kv.Key, kv.Value);
			}
		}
		if (dateLabel != null)
		{
			dateLabel.text = Custom.TimeAgo(msg.date);
		}
		if (actionButton != null)
		{
			// A message without an action has no action button.
			MsgAction action = (MsgAction)msg.action;
			actionButton.gameObject.SetActive(action != MsgAction.None);
			if (action != MsgAction.None)
			{
				actionButton.SetAction(action);
			}
		}
	}

	/// <summary>
	/// Deletes the opened message and goes back to the list, which is built anew without it.
	/// </summary>
	public void DeleteCurrentMsg()
	{
		if (!hasCurrent)
		{
			return;
		}
		hasCurrent = false;
		GameManager.Instance.DeleteMsg(currentType);
		ShowList(true);
	}

	/// <summary>
	/// Leaves the inbox: it is closed as the current menu window and taken out of the history.
	/// </summary>
	public void CloseInbox()
	{
		if (MenuManager.Instance != null)
		{
			MenuManager.Instance.GoBack(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// With rebuild the list is turned off first, so MsgList builds its rows anew from the
	/// messages left.
	/// </summary>
	private void ShowList(bool rebuild)
	{
		if (msgView != null)
		{
			msgView.SetActive(false);
		}
		if (listView != null)
		{
			if (rebuild)
			{
				listView.SetActive(false);
			}
			listView.SetActive(true);
		}
	}
}
