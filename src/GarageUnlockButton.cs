/*
 * Buys the shown car. On success it selects the car, resets the UI, plays the unlock sound and
 * reports to Firebase. Any failure shows an insufficient funds message.
 */
using UnityEngine;

public class GarageUnlockButton : MonoBehaviour 
{	
	void OnClick()
    {
        // An already owned car also gets the insufficient funds message.
        bool canUnlock = !GarageBase.Instance.isOwned;
        if (!canUnlock)
        {
            CannotUnlock();
            return;
        }

        Vehicle vehicle = GarageBase.Instance.currentVehicle;
        if (GameManager.Instance.UnlockVehicle(vehicle))
        {
            GameManager.Instance.SelectVehicle(GarageBase.Instance.currentVehicle.vehicleId);
            GarageUIManager.Instance.SetVisuals(false, false);
            AudioController.Instance.Unlock();

            // An exception from the report is ignored, so the unlock has already taken effect
            // either way.
            try
            {
                FirebaseManager.Instance.VehicleUnlocked(vehicle.vehicleId, vehicle.price);
            }
            catch
            {

            }
        }
        else
        {
            CannotUnlock();
        }
    }

    void CannotUnlock()
    {
        TopMsgUI.Instance.Message(TopMsgType.Error, "error_title", "insufficient_funds", string.Empty, true);
    }
}
