/*
 * Enables its UIButton on enable only when GarageBase reports that an upgrade is possible, and a
 * click asks GarageUIManager to upgrade.
 */
using UnityEngine;

public class GarageUpgradeVehicleButton : MonoBehaviour {
	UIButton m_button;
	
	UIButton button{
		get{
			if(m_button == null){
				m_button = GetComponent<UIButton>();
			}
			return m_button;
		}
	}

	void OnEnable(){
		button.isEnabled = GarageBase.Instance.canUpgrade;
	}

	void OnClick(){
		GarageUIManager.Instance.Upgrade (true);
	}
}
