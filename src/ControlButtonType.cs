/// <summary>
/// On-screen driving button.
/// </summary>
public enum ControlButtonType
{
	Left,
	Right,
	Forward,
	Backward,
	Handbrake
}
