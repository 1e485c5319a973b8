/// <summary>
/// Material quality of the cars.
/// </summary>
public enum GraphicQuality
{
	NORMAL,
	LOW
}
