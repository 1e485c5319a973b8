using System;
using System.Collections.Generic;

/// <summary>
/// A car's recorded intro drive from its spawn point to the start line: one snapshot per recorded
/// time in seconds. Empty when the car has no intro.
/// </summary>
[Serializable]
public class VehicleIntroData
{
	public List<Snapshot> snapshots = new List<Snapshot>();
	public List<float> times = new List<float>();

	public VehicleIntroData()
	{
	}
}
