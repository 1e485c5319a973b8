/*
 * Leaves upgrade mode and returns the garage UI to its default view.
 */
using UnityEngine;

public class GarageCancelUpgradeButton : MonoBehaviour 
{	
	void OnClick()
    {
        GarageUIManager.Instance.Upgrade(false);
    }

}
