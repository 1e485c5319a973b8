using System;

/// <summary>
/// Regular Asphalt race mode: the level values and missions of a track of the mode.
/// </summary>
[Serializable]
public class Asphalt : Mode{
	public Asphalt(){}
	public Asphalt(LevelValues lv, Mission[] ms, ModeCore mc) : base(lv, ms, mc){}
}
