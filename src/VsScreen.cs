/*
 * Fills the versus screen each time it is enabled. The opponent's side comes from
 * GameManager.currentChallengedGame, and the local side from the player's profile, current vehicle
 * and statistics. If the opponent's vehicle id matches no vehicle, the default vehicle's art is
 * used; the level, name and win/loss counts still come from the challenge. The shared section
 * shows the track name, the challenger's score formatted for the mission type, and the localized
 * mission type name.
 */
using UnityEngine;

public class VsScreen : MonoBehaviour {

	[SerializeField]
	private UISprite myVehicle;

	[SerializeField]
	private UILabel myVehicleLevel;

	[SerializeField]
	private UILabel myName;

	[SerializeField]
	private UILabel myWon;

	[SerializeField]
	private UILabel myLose;

	[SerializeField]
	private UISprite opponentVehicle;

	[SerializeField]
	private UILabel opponentVehicleLevel;
	
	[SerializeField]
	private UILabel opponentName;

	[SerializeField]
	private UILabel opponentWon;

	[SerializeField]
	private UILabel opponentLose;

	[SerializeField]
	private UILabel trackName;

	[SerializeField]
	private UILabel missionScore;

	[SerializeField]
	private UICustomLocalize missionType;

	private void OnEnable() {
		var myChallenge = GameManager.Instance.currentChallengedGame;
		Prime31.Utils.logObject(myChallenge);
		//my
		var vehicle = GameManager.Instance.GetUserCurrentVehicle();
		var details = GameManager.Instance.GetUserCurrentVehicleDetails();
		myVehicle.atlas = details.menuAtlas;
		myVehicle.spriteName = details.menuSpriteName;
		myVehicleLevel.text = Custom.ToString(vehicle.currentLevel, false, false);
		myName.text = GameManager.Instance.profile.display_name;
		myWon.text = Custom.ToString(GameManager.Instance.statics.won, false, false);
		myLose.text = Custom.ToString(GameManager.Instance.statics.lose, false, false);

		//opponent
		var opponentVehicle = GameManager.Instance.GetVehicleById(myChallenge.GetChallengerVehicleId());
		if(opponentVehicle == null) {
			opponentVehicle = GameManager.Instance.GetDefaultVehicle();
		}
		// this. is needed because the local variable opponentVehicle hides the sprite field of the
		// same name.
		this.opponentVehicle.atlas = opponentVehicle.menuAtlas;
		this.opponentVehicle.spriteName = opponentVehicle.menuSpriteName;
		// This is the challenger's level recorded in the challenge, even when the icon came from
		// the default vehicle.
		opponentVehicleLevel.text = Custom.ToString(myChallenge.GetChallengerVehicleLevel(), false, false);
		opponentName.text = myChallenge.friend.displayName;
		opponentWon.text = Custom.ToString(myChallenge.friend.won, false, false);
		opponentLose.text = Custom.ToString(myChallenge.friend.lose, false, false);

		//general
		trackName.text = GameManager.Instance.GetTrackName(myChallenge.GetTrack());
		missionScore.text = Custom.ToScoreFormat(myChallenge.GetMissionType(), myChallenge.GetChallengerScore());
		// The text form of the mission type is used as the localization key.
		missionType.Localize(Custom.ToString(myChallenge.GetMissionType(), false, false));
	}

}
