/*
 * Starts play with the selected garage vehicle, but only if the player owns it. When the current
 * mode has tracks, it selects the vehicle, shows the garage effect, puts the spinning garage and
 * garage UI into loading state, and schedules the game start with 5 seconds. Otherwise it selects
 * the vehicle and falls back to the base MenuButton click when a window is set.
 */
using UnityEngine;

public class SelectAndGoButton : MenuButton {
	
	public override void OnClick (){
		if( !GarageBase.Instance.isOwned ) return;

		if( GameManager.Instance.currentModeCore.trackInfos.Length > 0 ){
			GarageBase.Instance.ShowFx();
			GameManager.Instance.SelectVehicle( GarageBase.Instance.currentVehicle.vehicleId );
			SpinGarage.Instance.OnLevelLoading();
			GarageUIManager.Instance.OnLevelLoading();
			GameManager.Instance.StartGameSchedule( 5f );
		} else{
			if( windowUI != null ){
				GameManager.Instance.SelectVehicle( GarageBase.Instance.currentVehicle.vehicleId );
				base.OnClick();
			}
		}
		
	}
	
}
