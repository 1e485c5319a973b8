/*
 * Rebuilds the message list each time it is enabled: it clears the grid, creates one MsgLine per
 * entry in GameManager.messages, and asks the grid to reposition. Update checks for the empty
 * notice every frame, so the notice appears as soon as the last message is deleted.
 */
using System.Collections.Generic;
using UnityEngine;
using Message = GameManager.Message;

public class MsgList : MonoBehaviour {

	[SerializeField]
	private GameObject msgLine;

	[SerializeField]
	private GameObject noMsg;

	[SerializeField]
	private UILabel title;

	private UIGrid grid;

	private void Awake() {
		grid = GetComponentInChildren<UIGrid> ();
	}

	private void OnEnable() {
		Custom.ClearNodes (grid.transform);
		GetMessages ();
	}

	void GetMessages() {
		foreach (KeyValuePair<MsgType, Message> kv in GameManager.Instance.messages) {
			var node = Custom.CreateObject(msgLine, grid.transform);
			node.GetComponent<MsgLine>().Set(kv.Key, kv.Value);
		}
		grid.repositionNow = true;
	}

	private void Update() {
		noMsg.SetActive (GameManager.Instance.messages.Count == 0);
	}
}
