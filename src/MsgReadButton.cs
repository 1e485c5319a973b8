/*
 * Asks the MsgWindow singleton to read the message whose type MsgLine passed in through SetItem.
 */
using UnityEngine;

public class MsgReadButton : MonoBehaviour {

	public MsgType type;
	
	public void SetItem(MsgType _type) {
		type = _type;
	}

	private void OnClick() {
		MsgWindow.Instance.ReadMsg (type);
	}

}
