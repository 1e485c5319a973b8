/*
 * Each button stands for one ControlType. The button for the active type is disabled so it reads
 * as selected.
 */
using UnityEngine;

public class SelectVehicleControlTypeButton : MonoBehaviour {

	[SerializeField]
	private ControlType control;

	private SelectVehicleControlTypeButton[] buttons;
	
	private UIButton button;

	void Awake () {
		button = GetComponent<UIButton>();

		// The siblings are collected once in Awake from the parent, and the list includes this
		// button.
		buttons = transform.parent.GetComponentsInChildren<SelectVehicleControlTypeButton>();
	}

	void OnEnable(){

		if( GameManager.Instance.options.ctrlType.Equals( control ) ){
			Enable(false);
		} else {
			Enable(true);
		}

	}
	
	void OnClick () {
		// Every sibling is re-enabled first, itself included, and then only this button is
		// disabled, so exactly one button of the group ends disabled.
		for( int i = 0; i < buttons.Length ; i++ ){
			buttons[i].Enable(true);
		}
		Enable(false);

		GameManager.Instance.ChangeControlType(control);

		// The in-level UI is updated only when a LevelManager exists, which lets the same button
		// work in menus.
		bool inLevel = LevelManager.Instance != null;

		if(inLevel) LevelUIs.Instance.SetCtrlType();


	}

	private void Enable( bool _enable ){
		button.isEnabled = _enable;
	}

}
