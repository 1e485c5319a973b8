/// <summary>
/// Race camera mode; the camera cycles forward through the values and wraps after the last one.
/// </summary>
public enum CamMode
{
	SmoothFollow,
	FronView
}
