/// <summary>
/// Paint kind of a car: an index into Vehicle.colors or Vehicle.stickers. Saved as its number.
/// </summary>
public enum VehiclePaintStyle
{
	Color,
	Sticker
}
