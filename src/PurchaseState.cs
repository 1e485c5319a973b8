/// <summary>
/// Outcome of a store purchase.
/// </summary>
public enum PurchaseState
{
	Failed,
	Cancelled,
	Queued,
	Succeed
}
