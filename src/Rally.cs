using System;

/// <summary>
/// Regular Rally race mode: the level values and missions of a track of the mode.
/// </summary>
[Serializable]
public class Rally : Mode{
	public Rally(){}
	public Rally(LevelValues lv, Mission[] ms, ModeCore mc) : base(lv, ms, mc){}
}
