/// <summary>
/// Render resolution as a share of the original screen size: FULL keeps it, HIGH 70%, MID 50%, LOW 40%.
/// </summary>
public enum ScreenResolution
{
	FULL,
	HIGH,
	MID,
	LOW
}
