/*
 * Rebuilds the list of created challenges on enable. It creates one MyChallengeNode per entry in
 * GameManager.challengerGames, rotated 90 degrees about Z, then repositions the grid and resets a
 * parent ResetScrollView if there is one.
 */
using UnityEngine;

public class MyChallengesList : MonoBehaviour {

	[SerializeField]
	private GameObject myChallengeNode;

	[SerializeField]
	private GameObject noChallengeMsg;

	private UIGrid grid;
	
	private void Awake() {
		grid = GetComponentInChildren<UIGrid> ();
	}

	private void OnEnable() {
		Custom.ClearNodes (grid.transform);
		CreateNodes ();
	}

	private void CreateNodes() {
		// A null or empty collection shows the no-challenge message and returns before the grid is
		// repositioned or the scroll view reset.
		if(GameManager.Instance.challengerGames == null || GameManager.Instance.challengerGames.Count == 0) {
			noChallengeMsg.SetActive(true);
			return;
		}

		int count = 0;
		foreach(var challengerGame in GameManager.Instance.challengerGames) {
			var node = Custom.CreateObject(myChallengeNode, grid.transform);
			node.transform.localEulerAngles = new Vector3(0, 0, 90);
			var challengeNode = node.GetComponent<MyChallengeNode>();
			challengeNode.Set(challengerGame);
			count++;

		}
		// count includes entries whose node hid itself because the value was null, so the notice
		// is hidden whenever the collection has any entry.
		noChallengeMsg.SetActive(count == 0);
		Refresh();
		ResetScrollView reset = GetComponentInParent<ResetScrollView>();
		if(reset) {
			reset.Reset();
		}
	}

	public void Refresh() {
		grid.repositionNow = true;
	}

}
