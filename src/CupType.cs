/// <summary>
/// Cup won for finishing a round first, second or third.
/// </summary>
public enum CupType
{
	Gold,
	Silver,
	Bronz
}
