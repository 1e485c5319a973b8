using System;

/// <summary>
/// The player's balances, saved under the Easy Save key "Finans" and posted as "finance".
/// </summary>
[Serializable]
public class UserFinance
{
	public int money;
	public int gold;

	public UserFinance()
	{
	}

	public UserFinance(int _money, int _gold)
	{
		money = _money;
		gold = _gold;
	}

	/// <summary>
	/// True when the balance of that currency covers the amount.
	/// </summary>
	public bool HasAmount(PriceType _type, int _amount)
	{
		if (_type == PriceType.Money)
		{
			return money >= _amount;
		}
		if (_type == PriceType.Gold)
		{
			return gold >= _amount;
		}
		return false;
	}
}
