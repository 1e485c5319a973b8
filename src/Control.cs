/// <summary>
/// Steering scheme; the value indexes LevelUIs.controls.
/// </summary>
public enum Control
{
	SemiAuto,
	TiltAuto
}
