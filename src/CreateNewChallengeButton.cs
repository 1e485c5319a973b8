/*
 * Opens its menu target only while GameManager.HasChallengerGameLimit returns true; otherwise the
 * click does nothing.
 */
using UnityEngine;

public class CreateNewChallengeButton : MenuButton {


	public override void OnClick () {
		if(GameManager.Instance.HasChallengerGameLimit()) {
			base.OnClick();
		}
	}
	
}
