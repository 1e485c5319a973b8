/*
 * Fills four spec bars for the current garage vehicle: engine, torque, tire and chasis. Show first
 * empties every bar. It then tweens each default bar to the current spec value divided by the
 * value in the last upgrade entry, which serves as the maximum. In upgrade mode, when an upgrade
 * is allowed, it also tweens the upgrade bars and rewrites the labels with the next upgrade entry.
 * All spec values are stored as strings and parsed here.
 */
using UnityEngine;

public class GarageVehicleSpecs : MonoBehaviour {

	/// <summary>
	/// Groups the two fill sprites and the value label of one spec. It is serializable so the
	/// inspector can assign them.
	/// </summary>
	[System.Serializable]
	class GarageVehicleSpecStyle{
		public UISprite defaultFill;
		public UISprite upgradeFill;
		public UILabel specVal;
	}
	
	[SerializeField]
	private GarageVehicleSpecStyle engine;
	
	[SerializeField]
	private GarageVehicleSpecStyle torque;
	
	[SerializeField]
	private GarageVehicleSpecStyle tire;
	
	[SerializeField]
	private GarageVehicleSpecStyle chasis;

	private VehicleSpec specToUpgrade;

	public void Show(bool isUpgradeMode){

		// Emptying every bar first makes each tween start from zero, and it hides the upgrade bars
		// when upgrade mode is off.
		engine.defaultFill.fillAmount = 0f;
		engine.upgradeFill.fillAmount = 0f;

		torque.defaultFill.fillAmount = 0f;
		torque.upgradeFill.fillAmount = 0f;

		tire.defaultFill.fillAmount = 0f;
		tire.upgradeFill.fillAmount = 0f;

		chasis.defaultFill.fillAmount = 0f;
		chasis.upgradeFill.fillAmount = 0f;

		Vehicle v = GarageBase.Instance.currentVehicle;
		int myUpgrade = 0;

		// A vehicle the player does not own is treated as having upgrade index 0.
		if(GarageBase.Instance.isOwned){

			myUpgrade = GameManager.Instance.GetUserVehicleLastUpgrade(v.vehicleId);

		} else {
			myUpgrade = 0;
		}

		VehicleSpec currentSpec = v.currentSpec;
		VehicleSpec spec = new VehicleSpec();

		// Blank or whitespace-only strings count as 0. Any other text goes to int.Parse, which
		// throws on non-integer text.
		int engineVal 	= currentSpec.garageEngine.Trim().Equals(string.Empty) ? 0 : int.Parse(currentSpec.garageEngine.Trim());
		int torqueVal 	= currentSpec.garageTorque.Trim().Equals(string.Empty) ? 0 : int.Parse(currentSpec.garageTorque.Trim());
		int tireVal 	= currentSpec.garageTire.Trim().Equals(string.Empty) ? 0 : int.Parse(currentSpec.garageTire.Trim());
		int chasisVal 	= currentSpec.garageChasis.Trim().Equals(string.Empty) ? 0 : int.Parse(currentSpec.garageChasis.Trim());

		//ENGINE
		int maxUpgradeIndex = v.upgrades.Length - 1;
		// With no upgrade entries the maximum is the current value itself, so the bar fills
		// completely.
		float engineMax = engineVal;
		if(maxUpgradeIndex > -1){
			engineMax = float.Parse( v.upgrades[ maxUpgradeIndex ].garageEngine );
		}

		// Example: engineVal 150 and engineMax 300 give 15000 / 300 = 50, which becomes a fill of
		// 0.5 after the scaling below.
		float engineFill = (engineVal*100)/(engineMax); 
		engineFill *= 0.01f;
		// Each default bar tweens over 0.3 seconds after a 0.1 second delay.
		TweenFill.Begin(engine.defaultFill.gameObject , 0.3f , engineFill).delay = 0.1f ;
		engine.specVal.text = currentSpec.garageEngine;


		//TORQUE
		float torqueMax = torqueVal;
		if(maxUpgradeIndex > -1){
			torqueMax = float.Parse( v.upgrades[ maxUpgradeIndex ].garageTorque );
		}
		
		float torqueFill = (torqueVal*100)/(torqueMax); 
		torqueFill *= 0.01f;
		TweenFill.Begin(torque.defaultFill.gameObject , 0.3f , torqueFill).delay = 0.1f ;
		torque.specVal.text = currentSpec.garageTorque;

		//TIRE
		float tireMax = tireVal;
		if(maxUpgradeIndex > -1){
			tireMax = float.Parse( v.upgrades[ maxUpgradeIndex ].garageTire );
		}
		
		float tireFill = (tireVal*100)/(tireMax); 
		tireFill *= 0.01f;
		TweenFill.Begin(tire.defaultFill.gameObject , 0.3f , tireFill).delay = 0.1f ;
		tire.specVal.text = currentSpec.garageTire;

		//CHASIS
		float chasisMax = chasisVal;
		if(maxUpgradeIndex > -1){
			chasisMax = float.Parse( v.upgrades[ maxUpgradeIndex ].garageChasis );
		}
		
		float chasisFill = (chasisVal*100)/(chasisMax); 
		chasisFill *= 0.01f;
		TweenFill.Begin(chasis.defaultFill.gameObject , 0.3f , chasisFill).delay = 0.1f ;
		chasis.specVal.text = currentSpec.garageChasis;


		// Upgrade bars are drawn only when the caller asks for upgrade mode and GarageBase allows
		// an upgrade.
		if(isUpgradeMode  && GarageBase.Instance.canUpgrade){
			
			int nextLevel = myUpgrade + 1;
			// The next entry is the one after the last owned upgrade. Example: last upgrade 2
			// reads upgrades[3].
			spec = v.upgrades[ nextLevel ];
			
			//ENGINE

			int upgradeIndex = myUpgrade + 1;
			float nextLevelEngine = float.Parse( v.upgrades[ upgradeIndex ].garageEngine);
			// The next-level value is measured against the same maximum as the current bar, so the
			// upgrade bar shows how far the upgrade would extend it.
			float engineNextVal = (nextLevelEngine*100)/(engineMax); 
			engineNextVal *= 0.01f;
			
			// The slightly longer 0.11 second delay starts the upgrade bar just after the default
			// bar.
			TweenFill.Begin(engine.upgradeFill.gameObject , 0.3f , engineNextVal).delay = 0.11f;
			// In upgrade mode each label shows the next-level value instead of the current one.
			engine.specVal.text = v.upgrades[ upgradeIndex ].garageEngine;

			//TORQUE
			float nextLevelTorque = float.Parse( v.upgrades[ upgradeIndex ].garageTorque);
			float torqueNextVal = (nextLevelTorque*100)/(torqueMax); 
			torqueNextVal *= 0.01f;
			
			TweenFill.Begin(torque.upgradeFill.gameObject , 0.3f ,torqueNextVal).delay = 0.11f;
			torque.specVal.text = v.upgrades[ upgradeIndex ].garageTorque;
			
			
			//TIRE
			float nextLevelTire = float.Parse( v.upgrades[ upgradeIndex ].garageTire);
			float tireNextVal = (nextLevelTire*100)/(tireMax); 
			tireNextVal *= 0.01f;
			
			TweenFill.Begin(tire.upgradeFill.gameObject , 0.3f , tireNextVal).delay = 0.11f;
			tire.specVal.text = v.upgrades[ upgradeIndex ].garageTire;
			
			
			//CHASIS
			float nextLevelChasis = float.Parse( v.upgrades[ upgradeIndex ].garageChasis);
			float chasisNextVal = (nextLevelChasis*100)/(chasisMax); 
			chasisNextVal *= 0.01f;
			
			
			TweenFill.Begin(chasis.upgradeFill.gameObject , 0.3f , chasisNextVal).delay = 0.11f;
			chasis.specVal.text = v.upgrades[ upgradeIndex ].garageChasis;
		}
		
	}
	
}
