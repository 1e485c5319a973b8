/*
 * On enable, shows the time handicap for the number of finished rounds, hidden on round zero and
 * in bonus stages.
 */
using UnityEngine;

public class TimeHandicapUI : MonoBehaviour
{
	[SerializeField]
	private GameObject handicapObj;
	[SerializeField]
	private UILabel secondLabel;

	private string handicap;
	[SerializeField]
	private string[] roundHandicaps = new string[] { "0", "10", "15", "20", "25", "30", "35" };

	private void OnEnable(){
		if (handicapObj == null || secondLabel == null)
			return;
		int round = CachedComponents.Instance.playerTrackingInfo.GetFinishedRounds();
		handicapObj.SetActive (round > 0 && !LevelManager.Instance.isBonusStage);
		// Rounds past the table reuse the last entry: round 2 gives "15", round 9 gives "35".
		if (round >= roundHandicaps.Length)
			handicap = roundHandicaps [roundHandicaps.Length - 1];
		else
			handicap = roundHandicaps[round];

		secondLabel.text = handicap;
	}
}
