/*
 * Shows one challenge received from a friend, read from the parent CreatedListNode: the
 * challenger's name, vehicle, mission icon, score and track, plus a win, lose or draw marker.
 * DeleteChallengeButton and AcceptChallengeButton find this node through GetComponentInParent to
 * call DeleteItem and AcceptChallenge. Both use the game stored in OnEnable.
 */
using UnityEngine;

public class ReceivedChallengeNode : MonoBehaviour {
	
	[SerializeField]
	private UILabel challengerName;
	
	[SerializeField]
	private UISprite vehicleSprite;

	[SerializeField]
	private UISprite missionTypeSprite;

	[SerializeField]
	private UILabel track;

	[SerializeField]
	private UILabel scoreLabel;

	[SerializeField]
	private GameObject won;
	
	[SerializeField]
	private GameObject lose;

	[SerializeField]
	private GameObject draw;	

	[SerializeField]
	private GameObject apply;	

	private ChallengedGame myChallenge;
	
	public void OnEnable() {
		var listNode = GetComponentInParent<CreatedListNode>();
		myChallenge = listNode.GetObject() as ChallengedGame;
		
		// A missing game hides only this node, whereas an empty name below destroys the whole
		// parent object.
		if(myChallenge == null) {
			gameObject.SetActive (false);
			return;
		}
		challengerName.text = myChallenge.friend.displayName;
		if (string.IsNullOrEmpty(challengerName.text)) {
			GameObject.Destroy(transform.parent.gameObject);
			Debug.Log ("challenger isim yok");
			return;
		}

		GameManager.Instance.SetVehicleIcon(myChallenge.GetChallengerVehicleId(), vehicleSprite);

		missionTypeSprite.spriteName = myChallenge.challenger_result.mission.missionType.ToString() + "Icon";

		var score = myChallenge.GetChallengerScore();
		scoreLabel.text = Custom.ToScoreFormat(myChallenge.GetMissionType(), score);

		track.text = GameManager.Instance.GetTrackName(myChallenge.GetTrack ());

		// With no stored result all three markers stay off; otherwise isDraw and the two client-id
		// checks set each marker.
		ChallengeResult result = GameManager.Instance.FindChallengeResult(myChallenge.server_id);

		draw.SetActive(result != null && result.isDraw());

		won.SetActive(result != null && result.isWinner(GameManager.Instance.clientId));
		
		lose.SetActive(result != null && result.isLoser(GameManager.Instance.clientId));

		apply.SetActive(true);
	}

	/// <summary>
	/// Deleted in GameManager before the whole list node is taken out of the grid and destroyed; the
	/// parent list is repositioned so the gap closes.
	/// </summary>
	public void DeleteItem() {
		GameManager.Instance.DeleteChallengedGame(myChallenge);
		CreatedListNode listNode = GetComponentInParent<CreatedListNode>();
		// Detaching first removes the node from its parent's children straight away, while Destroy
		// waits until the end of the frame, so the following reposition does not lay it out.
		listNode.transform.parent = null;
		Destroy(listNode.gameObject);
		listNode.GetParent().Reposition();
	}

	public void AcceptChallenge() {
		if(!GameManager.Instance.StartChallengedGame(myChallenge)) {
			// When the start returns false, a generic error is shown; any exception thrown while
			// showing it is swallowed, so the click never throws from here.
			try {
				TopMsgUI.Instance.Message(TopMsgType.Error, "sorry_title", "unexpected_error_msg");
			}catch{}
		}
	}

}
