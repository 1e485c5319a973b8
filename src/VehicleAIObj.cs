using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Asset wrapper of one AI car of GameSettings' AI car lists.
/// </summary>
[Serializable]
public class VehicleAIObj : ScriptableObject
{
	public VehicleAI self = new VehicleAI();

	public string vehicleId
	{
		get
		{
			return self.vehicleId;
		}
	}

	/// <summary>
	/// Gives the car the technic spec of its level from the list of AI specs, where entry 0 is
	/// level 1. Levels past the end of the list take its last entry.
	/// </summary>
	public void InitializeSpecs(List<VehicleLevelSpec> _levelSpecs)
	{
		if (_levelSpecs == null || _levelSpecs.Count == 0)
		{
			Custom.LogError("AI seviye ozellikleri yok: " + self.vehicleId);
			return;
		}
		int index = Mathf.Clamp(self.level - 1, 0, _levelSpecs.Count - 1);
		if (self.technicSpec == null)
		{
			self.technicSpec = new VehicleLevelSpec();
		}
		self.technicSpec.Clone(_levelSpecs[index]);
	}
}
