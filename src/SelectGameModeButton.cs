/*
 * A MenuButton whose overrides only call the base class; the mode string is not read here.
 */
using UnityEngine;

public class SelectGameModeButton : MenuButton {

	public string mode;

	public override void Awake() {
		base.Awake();
	}

	public override void OnClick() {
		base.OnClick ();
	}
}
