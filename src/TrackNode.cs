/*
 * Fills one track tile from the Track held by the parent CreatedListNode: name, art, weather icon,
 * length, lock state, best time-trial score and price. isLocked comes from
 * GameManager.CanPlayTrack. It decides whether the score or the price with its currency icon is
 * shown, and whether a click starts the game. UnlockTrackButton calls UnlockTrack, which asks
 * GameManager to unlock the track and then reruns OnEnable to redraw the tile.
 */
using UnityEngine;

public class TrackNode : MenuButton {

	[SerializeField]
	private UILabel title;

	[SerializeField]
	private UISprite weatherSprite;
	
	[SerializeField]
	private UILabel km;
	
	[SerializeField]
	private UILabel score;

	[SerializeField]
	private GameObject locked;

	[SerializeField]
	private UILabel price;

	[SerializeField]
	private GameObject coinIcon;

	[SerializeField]
	private GameObject cashIcon;

	private Track track;

	private bool isLocked = true;

	private string kmTxt = "km";

	public override void Awake() {
		base.Awake();

		Debug.Log (GameManager.Instance.currentModeCore.modeType.Type);
	}

	public override void OnEnable() {
		base.OnEnable();

		var myTrack = (Track)GetComponentInParent<CreatedListNode>().GetObject();
		track = myTrack;

		title.text = myTrack.trackName;

		UISprite trackSprite = GetComponent<UISprite>();
		trackSprite.atlas = myTrack.menuAtlas;
		trackSprite.spriteName = myTrack.menuSpriteName;

		weatherSprite.atlas = GameManager.Instance.FindAtlasOfSprite(myTrack.weather.ToString());
		weatherSprite.spriteName = Custom.ToString(myTrack.weather, false, false);

		// kmTxt is appended with no space, so a length of 12 shows as "12km".
		km.text = myTrack.km + kmTxt;


		isLocked = !GameManager.Instance.CanPlayTrack(myTrack.sceneName);
		
		locked.SetActive(isLocked);
		score.transform.parent.gameObject.SetActive(!isLocked);
		// This is checked after the parent toggle, so the score is filled only when the tile is
		// unlocked and active in the scene.
		if(score.gameObject.activeInHierarchy) {
			var type = ScoreType.TimeTrial;
			// A player with no stored time-trial score for this scene is shown 0, formatted like
			// any other score.
			long highScore = 0;
			var userSceneHighScore = GameManager.Instance.GetUserHiScore(myTrack.sceneName, type);
			if(userSceneHighScore != null) {
				highScore = userSceneHighScore.score;
			}
			score.text = Custom.ToScoreFormat(type, highScore);
		}
		
		price.transform.parent.gameObject.SetActive(isLocked);
		// The price text is set even for an unlocked track, though its parent is hidden then.
		price.text = Custom.ToCurrency(myTrack.price);

		// A price type other than Gold or Money shows neither icon.
		coinIcon.SetActive(myTrack.priceType == PriceType.Gold);
		cashIcon.SetActive(myTrack.priceType == PriceType.Money);
	}
	
	public override void OnClick() {
		if(isLocked) {			
			return;
		}
		
		GameManager.Instance.StartGame(track, true);
	}

	public void UnlockTrack() {
		GameManager.Instance.UnlockTrack(track);
		// Rerunning OnEnable also calls base.OnEnable and reads the lock state again.
		OnEnable();
	}

}
