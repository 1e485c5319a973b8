/*
 * Deletes the challenge list item it sits under, using the serialized type to choose between a
 * received node and an owned node.
 */
using UnityEngine;

public class DeleteChallengeButton : MonoBehaviour {

	enum ChallengeType{
		Owned,
		Received
	}
	
	[SerializeField]
	private ChallengeType type;

	private void OnClick() {
		GetComponent<UIButton>().isEnabled = false;//prevent clicking 2 times.		
		
		// Any value other than Received, including the default Owned, is sent to MyChallengeNode.
		if(type == ChallengeType.Received) {
			GetComponentInParent<ReceivedChallengeNode>().DeleteItem();
		}else {
			GetComponentInParent<MyChallengeNode>().DeleteItem();
		}
	}

}
