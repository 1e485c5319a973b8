using System;
using System.Collections.Generic;

/// <summary>
/// The player's cars and the one in use, saved under the Easy Save key "Araclar" and posted as
/// "vehicle_inventory".
/// </summary>
[Serializable]
public class VehicleInventory
{
	public string currentVehicleId;
	public List<UserVehicle> vehicles = new List<UserVehicle>();

	public VehicleInventory()
	{
	}
}
