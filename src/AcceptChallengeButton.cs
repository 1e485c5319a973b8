/*
 * Forwards a click to the nearest parent ReceivedChallengeNode, which then accepts its challenge.
 */
using UnityEngine;

public class AcceptChallengeButton : MonoBehaviour {

	private void OnClick() {
		GetComponentInParent<ReceivedChallengeNode>().AcceptChallenge();
	}

}
