/*
 * Shows the level the current vehicle would reach. When an upgrade is allowed, this is the last
 * owned upgrade level plus one. Otherwise it is the vehicle's base level.
 */
using UnityEngine;

public class GarageVehicleUpgradeInfo : MonoBehaviour {

	[SerializeField]
	private UILabel nextLevelNum;

	void OnEnable(){

		Vehicle v = GarageBase.Instance.currentVehicle;

		if(v != null){

			int upgrade = 0;
			int level = 0;

			if(GarageBase.Instance.canUpgrade){

				upgrade = GameManager.Instance.GetUserVehicleLastUpgrade(v.vehicleId);
				level = GameManager.Instance.GetUserVehicleLastUpgradeLevel(v.vehicleId);

				// Example: last upgrade level 3 shows 4.
				level ++;

			} else {

				upgrade = 0;
				level = v.level;

			}

			nextLevelNum.text = Custom.ToString(level);
		}

	}
}
