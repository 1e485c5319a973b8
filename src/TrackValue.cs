using System;

/// <summary>
/// One per-vehicle-level value of a track: the round timer for cars of that level (its whole part
/// is also the AI car count).
/// </summary>
[Serializable]
public class TrackValue
{
	public int vehicleLevel;
	public float val;
}
