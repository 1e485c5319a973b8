using UnityEngine;

public class GarageVehicleDefaultInfo : MonoBehaviour {

	[SerializeField]
	private UILabel vehicleName;

	[SerializeField]
	private UILabel levelNum;

	[SerializeField]
	private GameObject upgradeButton;

	[SerializeField]
	private GameObject price;
	private UILabel priceLabel;

	void OnEnable(){

		if(price != null){

			// This is looked up on every enable, but priceLabel is used only in the not-owned
			// branch; the price is hidden after an owned car, so inactive children count.
			priceLabel = price.GetComponentInChildren<UILabel>(true);

		}

		Vehicle v = GarageBase.Instance.currentVehicle;

		if(v != null){
			vehicleName.text = string.Format("{0} {1}",v.firstName,v.lastName);

			int upgrade = 0;
			int level = 0;

			// Owned vehicles show the user's stored upgrade level and the upgrade button. Other
			// vehicles show their base level and their price.
			if(GarageBase.Instance.isOwned){

				upgrade = GameManager.Instance.GetUserVehicleLastUpgrade(v.vehicleId);
				level = GameManager.Instance.GetUserVehicleLastUpgradeLevel(v.vehicleId);

				if(upgradeButton != null)
					upgradeButton.SetActive(true);

				if(price != null) price.SetActive(false);

			} else {

				upgrade = 0;
				level = v.level;

				if(upgradeButton != null)
					upgradeButton.SetActive(false);

				if(price != null){
					priceLabel.text = Custom.ToCurrency(v.price);
					price.SetActive(true);
				}

			}

			if (levelNum != null){
				levelNum.text = Custom.ToString(level);
			}
		}

	}
}
