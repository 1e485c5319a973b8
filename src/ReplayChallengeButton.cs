/*
 * Finds its parent MyChallengeNode on enable and, if one was found, asks it to replay that
 * challenge on click.
 */
using UnityEngine;

public class ReplayChallengeButton : MonoBehaviour {

	private MyChallengeNode node;

	private void OnEnable() {
		node = GetComponentInParent<MyChallengeNode>();
	}

	private void OnClick() {
		if(node) {
			node.GoToReplay();
		}
	}
}
