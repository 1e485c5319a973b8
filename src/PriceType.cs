/// <summary>
/// Currency a price is paid in.
/// </summary>
public enum PriceType
{
	Money,
	Gold
}
