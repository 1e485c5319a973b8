/*
 * Fills one career event tile from the CareerEvent held by the parent CreatedListNode. It shows
 * the track art, title, lock notice, star rating and mission icon, and sets one of three states.
 * OnEnable computes the locked, completed and vehicle-warning flags and the name of the previous
 * event, and OnClick reads those same fields, so it depends on OnEnable having run first. A click
 * on a locked tile only shows a message. A click with the vehicle warning creates the career game
 * and goes to the garage. Any other click creates the game, disables the collider and starts
 * loading.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CareerEventNode : MenuButton {

	[SerializeField]
	private UILabel eventTitle;

	[SerializeField]
	private GameObject raceObj;

	[SerializeField]
	private GameObject vehicleLevelObj;

	[SerializeField]
	private UILabel vehicleLevelLabel;

	[SerializeField]
	private GameObject lockedObj;

	[SerializeField]
	private UISprite missionTypeSprite;

	[SerializeField]
	private UICustomLocalize missionTypeLocalize;

	[SerializeField]
	private GameObject starsParentObj;

	[SerializeField]
	private UISprite[] stars;

	[SerializeField]
	private Color emptyStarColor = new Color(209f, 64f, 210f, 100f);

	[SerializeField]
	private Color filledStarColor = new Color(48f, 255f, 255f, 255f);

	private UISprite eventSprite;

	private CareerEvent careerEvent;

	private bool completed;

	private bool locked = true;

	private bool shouldWarnVehicleLevel;

	private string prevEventName;

	public override void Awake() {
		base.Awake();
	}
	  
	public override void OnEnable() {
		base.OnEnable();
		CreatedListNode listNode = GetComponentInParent<CreatedListNode>();

		TopMsgUI.Instance.Hide();
		careerEvent = listNode.GetObject() as CareerEvent;
		Track track = GameManager.Instance.FindTrackByName(careerEvent.levelValues.track);
		// When no track matches, the method stops here and the rest of the tile keeps its previous
		// state; on a fresh instance locked stays true, so a click only shows the locked message.
		if(track == null) {
			Debug.Log("Track bulunamadi " + careerEvent.levelValues.track);
			return;
		}
		eventTitle.text = careerEvent.GetLocalization();

		eventSprite = GetComponent<UISprite>();
		eventSprite.atlas = track.menuAtlas;
		eventSprite.spriteName = track.menuSpriteName;

		// IsEventLocked returns a dictionary whose first key is the lock flag and whose first
		// value names the event to finish first; only that first entry is read.
		Dictionary<bool, string> lockInfo = GameManager.Instance.IsEventLocked(careerEvent);
		locked = lockInfo.Keys.First();
		if (locked) {
			prevEventName = lockInfo.Values.First();
			lockedObj.GetComponentInChildren<UILabel> ().text = Custom.GetLocalizeStr ("finish_prev_event", prevEventName);
		}
		lockedObj.SetActive(locked);

		completed = GameManager.Instance.IsEventCompleted(careerEvent.seasonId, careerEvent.id);
		starsParentObj.gameObject.SetActive (completed);

		if (completed) {
			int completedMissionCount = GameManager.Instance.GetCompletedEventMissionCount (careerEvent.seasonId, careerEvent.id);

			// Star i is filled when i+1 <= completed missions; with three stars and two missions
			// done, stars 0 and 1 are filled and star 2 is empty.
			for(int i = 0; i < stars.Length; i++) {
				stars [i].color = (i+1 <= completedMissionCount)? filledStarColor : emptyStarColor;
			}
			starsParentObj.gameObject.SetActive (true);
		}
		
		bool hasLevelToBuild = GameManager.Instance.CompareCurrentVehicleLevelWithEventLevel(careerEvent);
		// The warning holds only for an unlocked, uncompleted event whose level the current
		// vehicle does not meet; for example, completed=false, locked=false and
		// hasLevelToBuild=false give true.
		shouldWarnVehicleLevel = !(completed || locked || hasLevelToBuild);
		vehicleLevelObj.SetActive(shouldWarnVehicleLevel);
		if(shouldWarnVehicleLevel) {
			vehicleLevelLabel.text = Custom.ToString(careerEvent.vehicleLevel, false, false);
			TopMsgUI.Instance.Message(TopMsgType.Info, "INFO", "no_event_vehicle", string.Empty, true);
		}
		// The race marker shows only when completed, locked and the warning are all false, so
		// raceObj and vehicleLevelObj are never both active.
		raceObj.SetActive(!(completed || locked || shouldWarnVehicleLevel));

		bool showTypeIcon = !locked;
		missionTypeSprite.gameObject.SetActive(showTypeIcon);
		if (showTypeIcon && missionTypeSprite != null) {
			// Only the first mission chooses the icon; the sprite name is its type text plus
			// "Icon", and the atlas is replaced only when a different one is found.
			string missionType = careerEvent.missions [0].missionType.ToString ();
			missionTypeLocalize.Localize (missionType);
			string spriteName = missionType + "Icon";
			UIAtlas atlas = GameManager.Instance.FindAtlasOfSprite (spriteName);
			if (atlas && atlas != missionTypeSprite.atlas) {
				missionTypeSprite.atlas = atlas;
			}	
			missionTypeSprite.spriteName = spriteName;
		}

	}

	public override void OnClick() {
		TopMsgUI.Instance.Hide();
		if (locked) {
			TopMsgUI.Instance.Message(TopMsgType.Info, "INFO", "event_locked_msg", prevEventName, true);
			return;
		}
		GameManager.Instance.CreateCareerGame(careerEvent);
		// CreateCareerGame has already run at this point, so the game is set up even when the
		// player is sent to the garage instead of loading.
		if(shouldWarnVehicleLevel) {
			MenuManager.Instance.GoToGarage();
			return;
		}
		// With the collider off, this tile receives no more clicks while the game loads.
		BoxCollider boxCol = GetComponent<BoxCollider>();
		if (boxCol != null) {
			boxCol.enabled = false;
		}
		if (Delegates.OnSomethingLoading != null) {
			Delegates.OnSomethingLoading (true, "LOADING");
		}
		GameManager.Instance.LoadGame (0.6f, true);
	}

}
