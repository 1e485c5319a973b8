/// <summary>
/// Store product kind; the names match the server's "tip" strings.
/// </summary>
public enum UrunTipi
{
	Money,
	Gold,
	Bundle
}
