/*
 * Deletes the message line it sits under when clicked; the click does not use the stored type.
 */
using UnityEngine;

public class MsgDeleteButton : MonoBehaviour {

	public MsgType type;

	public void SetItem(MsgType _type) {
		type = _type;
	}

	private void OnClick() {
		GetComponentInParent<MsgLine> ().DeleteMsg ();
	}
}
