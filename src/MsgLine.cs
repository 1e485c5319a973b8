/*
 * Shows one inbox message under its MsgType and passes that type to the line's read and delete
 * buttons. The text is built by appending the localized form of each key/value pair in order, with
 * nothing between them.
 */
using UnityEngine;
using Message = GameManager.Message;

public class MsgLine : MonoBehaviour {

	[SerializeField]
	private UILabel msgLabel;

	[SerializeField]
	private UILabel date;

	[SerializeField]
	private GameObject newObj;

	private MsgType type;
	
	public void Set(MsgType _type, Message _msg) {
		type = _type;
		GetComponentInChildren<MsgReadButton> ().SetItem (_type);
		GetComponentInChildren<MsgDeleteButton> ().SetItem (_type);
		msgLabel.text = string.Empty;
		foreach(var kv in _msg.messages) {
			msgLabel.text += Custom.GetLocalizeStr(kv.Key, kv.Value);
		}
		newObj.SetActive(_msg.isNew);
		date.text = Custom.TimeAgo (_msg.date);
		MsgWindow window = GetComponentInParent<MsgWindow> ();
		if (window!=null && window.parentScrolView!=null) {
			// The drag-scroll component lets drags on the text move the window's scroll view; each
			// call to Set adds another one.
			UIDragScrollView scrollView = msgLabel.gameObject.AddComponent<UIDragScrollView>();
			scrollView.scrollView = window.parentScrolView;
		}
	}

	public void DeleteMsg() {
		GameManager.Instance.DeleteMsg (type);
		Destroy (gameObject);
		// Destroy takes effect at the end of the frame, so the parent grid can still be found here
		// and repositions around the gap.
		GetComponentInParent<UIGrid> ().repositionNow = true;
	}
}
