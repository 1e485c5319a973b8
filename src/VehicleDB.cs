using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// The car database asset. Init builds the lookups from the car assets and sets every car back to
/// its default spec; the player's bought upgrades are then applied with UpdateSpecs.
/// </summary>
public class VehicleDB : ScriptableObject
{

	[Serializable]
	public class AllVehicles
	{
		public List<VehicleObj> vehicles = new List<VehicleObj>();
	}

	public AllVehicles allVehicles = new AllVehicles();

	/// <summary>
	/// Technic spec of the AI cars by AI car level; entry 0 is level 1.
	/// </summary>
	public List<VehicleLevelSpec> aiVehicleLevelSpecs = new List<VehicleLevelSpec>();

	/// <summary>
	/// Rebuilt by Init, not serialized.
	/// </summary>
	[NonSerialized] public List<Vehicle> vehicleList = new List<Vehicle>();
	[NonSerialized] public Dictionary<string, Vehicle> vehiclesById = new Dictionary<string, Vehicle>();

	/// <summary>
	/// vehiclesById keeps the first car per vehicle id.
	/// </summary>
	public void Init()
	{
		RemoveNullObjects();
		vehicleList = new List<Vehicle>();
		vehiclesById = new Dictionary<string, Vehicle>();
		foreach (VehicleObj obj in allVehicles.vehicles)
		{
			Vehicle vehicle = obj.vehicle;
			ResetSpecs(vehicle);
			vehicleList.Add(vehicle);
			if (!vehiclesById.ContainsKey(vehicle.vehicleId))
				vehiclesById.Add(vehicle.vehicleId, vehicle);
		}
	}

	/// <summary>
	/// Each upgrade holds the whole spec of its level, so the car's current spec becomes a copy of
	/// the upgrade at that index. Unknown cars and indices outside the upgrades are logged and
	/// change nothing.
	/// </summary>
	public void UpdateSpecs(string _vehicleId, int _upgradeInd)
	{
		Vehicle vehicle;
		if (!vehiclesById.TryGetValue(_vehicleId, out vehicle))
		{
			Custom.LogError("Şu araba veritabanında bulunamadı: " + _vehicleId);
			return;
		}
		if (vehicle.upgrades == null || _upgradeInd < 0 || _upgradeInd >= vehicle.upgrades.Length)
		{
			Custom.LogError("Geçersiz yükseltme: " + _vehicleId + " " + _upgradeInd);
			return;
		}
		PrepareCurrentSpec(vehicle);
		vehicle.currentSpec.Clone(vehicle.upgrades[_upgradeInd]);
	}

	void ResetSpecs(Vehicle _vehicle)
	{
		PrepareCurrentSpec(_vehicle);
		if (_vehicle.defaultSpecs != null && _vehicle.defaultSpecs.technicSpec != null)
			_vehicle.currentSpec.Clone(_vehicle.defaultSpecs);
	}

	/// <summary>
	/// VehicleSpec.Clone copies into the existing technic spec, so it must exist.
	/// </summary>
	static void PrepareCurrentSpec(Vehicle _vehicle)
	{
		if (_vehicle.currentSpec == null)
			_vehicle.currentSpec = new VehicleSpec();
		if (_vehicle.currentSpec.technicSpec == null)
			_vehicle.currentSpec.technicSpec = new VehicleLevelSpec();
	}

	/// <summary>
	/// Unity's bool test also drops destroyed assets.
	/// </summary>
	private void RemoveNullObjects()
	{
		List<VehicleObj> vehiclesTemp = new List<VehicleObj>();
		foreach (VehicleObj vehicle in allVehicles.vehicles)
		{
			if (vehicle)
				vehiclesTemp.Add(vehicle);
		}
		allVehicles.vehicles = vehiclesTemp;
	}
}
