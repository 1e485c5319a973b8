/*
 * Shows one challenge the player created, stored under its id, with the vehicle icon, mission type
 * icon, target score and track name. When the game is null, the node hides itself and challengeId
 * stays unset.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyChallengeNode : MonoBehaviour {

	[SerializeField]
	private UISprite vehicleSprite;

	[SerializeField]
	private UISprite missionTypeSprite;

	[SerializeField]
	private UILabel track;

	[SerializeField]
	private UILabel scoreLabel;

	private string challengeId;

	public void Set(KeyValuePair<string, ChallengerGame> challengerGame) {		
		if(challengerGame.Value == null) {
			gameObject.SetActive(false);
			return;		
		}

		challengeId = challengerGame.Key;

		var challenge = challengerGame.Value;

		GameManager.Instance.SetVehicleIcon(challenge.vehicle_id, vehicleSprite);

		missionTypeSprite.spriteName = challenge.mission.missionType.ToString() + "Icon";

		var score = Custom.ToUInt32(challenge.mission.targetScore);
		scoreLabel.text = Custom.ToScoreFormat(challenge.mission.missionType, score);

		track.text = GameManager.Instance.GetTrackName(challenge.level_values.track);
	}

	public void DeleteItem() {
		// The node is destroyed before GameManager deletes the game. Destroy is deferred to the
		// end of the frame, so the parent list can still be found to request a reposition.
		Destroy(gameObject);
		GetComponentInParent<MyChallengesList>().Refresh();
		GameManager.Instance.DeleteChallengerGame(challengeId);
	}

	public void GoToReplay() {
		// Replays using the id stored by Set.
		GameManager.Instance.ReplayChallenge(challengeId);			
	}

}
