using UnityEngine;

/// <summary>
/// Runs the action of a message, then deletes that message from the window.
/// </summary>
public class MsgActionButton : MonoBehaviour {

	private MsgAction myAction;

	private UILabel label;

	public void SetAction(MsgAction _myAction) {
		label = GetComponentInChildren<UILabel> ();
		myAction = _myAction;
		label.text = Custom.GetLocalizeStr (Strings.GetMsgActionButtonKey (myAction));
	}

	private void OnClick() {
		switch (myAction) {
		case MsgAction.GetChallenges:
			bool got = GameManager.Instance.GetWaitingChallenge ();
			// The inbox closes only when a waiting challenge was fetched.
			if (got) {
				MsgWindow.Instance.CloseInbox ();
			}
			break;
		}
		// The message is deleted for every action, including ones the switch does not handle, and also
		// when the inbox was just closed.
		GetComponentInParent<MsgWindow> (true).DeleteCurrentMsg ();
	}
}
