using UnityEngine;
using System;

/// <summary>
/// Asset wrapper so each car can be edited on its own and listed in VehicleDB and in a mode's car
/// list; both refer to the same Vehicle.
/// </summary>
[Serializable]
public class VehicleObj : ScriptableObject
{
	public Vehicle vehicle = new Vehicle();
}
