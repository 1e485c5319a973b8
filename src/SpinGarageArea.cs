/*
 * Forwards drags on this area to SpinGarage.ManualRotate and forwards release to
 * SpinGarage.OnDragEnd. Clearing the touch's click notification keeps a drag from also counting as
 * a click.
 */
using UnityEngine;

public class SpinGarageArea : MonoBehaviour {

	

	public void OnDrag (Vector2 delta) {
		
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
		
		SpinGarage.Instance.ManualRotate ( delta );
		
	}

	void OnPress (bool pressed) {
		if(!pressed){
			SpinGarage.Instance.OnDragEnd();
		}
	}
}
