/*
 * Closes the paint panel and restores the car's saved style, dropping any previewed paint.
 */
using UnityEngine;

public class GarageCancelPaintButton : MonoBehaviour
{
	
	void OnClick()
    {
        GarageUIManager.Instance.Paint(false);        
        GarageBase.Instance.DefaultVehicleStyle();
    }
}
