using UnityEngine;

/// <summary>
/// The pause panel. While it is open the player's car stands still and silent; tapping to play
/// closes it and lets the car sound again (TapToPlay then resumes the game).
/// </summary>
public class OnPauseUI : MonoBehaviour
{
	void OnEnable()
	{
		VehicleController car = PlayerCar();
		if (car != null)
			car.Pause(true);
	}

	public void TapToPlayClicked()
	{
		VehicleController car = PlayerCar();
		if (car != null)
			car.Pause(false);
		gameObject.SetActive(false);
	}

	VehicleController PlayerCar()
	{
		return CachedComponents.Instance != null ? CachedComponents.Instance.vehicleController : null;
	}
}
