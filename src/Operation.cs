/// <summary>
/// How GameManager.UpdateMoney applies an amount to a balance.
/// </summary>
public enum Operation
{
	Add,
	Sub,
	Equal
}
