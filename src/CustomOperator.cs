/// <summary>
/// Comparison of an achievement condition: greater, greater or equal, less, less or equal, equal.
/// </summary>
public enum CustomOperator
{
	Buyuk,
	BuyukEsit,
	Kucuk,
	KucukEsit,
	Esit
}
