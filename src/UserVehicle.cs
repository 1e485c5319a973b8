using System;
using System.Collections.Generic;

/// <summary>
/// A car the player owns: its level, the last bought upgrade (-1 for none), the bought colors and
/// stickers (indices into Vehicle.colors and Vehicle.stickers) and the paint it wears.
/// </summary>
[Serializable]
public class UserVehicle
{
	public string vehicleId;
	public int lastUpgradeInd = -1;
	public int currentLevel;
	public List<int> stickers = new List<int>();
	public List<int> colors = new List<int>();
	public VehiclePaintStyle currentPaintStyle;
	public int currentStyleId;

	public UserVehicle()
	{
	}

	public UserVehicle(string _vehicleId, int _lastUpgradeInd, int _level, List<int> _stickers, List<int> _colors, VehiclePaintStyle _paintStyle, int _styleId)
	{
		vehicleId = _vehicleId;
		lastUpgradeInd = _lastUpgradeInd;
		currentLevel = _level;
		stickers = _stickers;
		colors = _colors;
		currentPaintStyle = _paintStyle;
		currentStyleId = _styleId;
	}
}
