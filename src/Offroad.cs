using System;

/// <summary>
/// Regular Offroad race mode: the level values and missions of a track of the mode.
/// </summary>
[Serializable]
public class Offroad : Mode{
	public Offroad(){}
	public Offroad(LevelValues lv, Mission[] ms, ModeCore mc) : base(lv, ms, mc){}
}
