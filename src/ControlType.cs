/// <summary>
/// Driving assistance level.
/// </summary>
public enum ControlType
{
	Easy,
	Pro
}
