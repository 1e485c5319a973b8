using UnityEngine;
#pragma warning disable 618

/// <summary>
/// The revive offer on LevelUIs' time-up panel. A ready rewarded video comes first: watched to the
/// end, it continues the round. Otherwise it offers the paid revive (SwitchContinueToPayable
/// either turns it to purchase mode, or ends the game when the player cannot pay): the price is
/// the seconds granted times the price of a second, and paying continues the round.
/// </summary>
public class TimeUpWindowUI : MonoBehaviour
{
	[SerializeField]
	private GameObject purchaseOffer;
	[SerializeField]
	private UILabel priceLabel;

	void OnEnable()
	{
		if (purchaseOffer != null)
			purchaseOffer.SetActive(false);
		// With no video ready, ShowRewardedVideo reports false at once.
		AdManager.Instance.ShowRewardedVideo(watched =>
		{
			if (watched)
				LevelManager.Instance.ContinueGame();
			else
				LevelManager.Instance.SwitchContinueToPayable();
		});
	}

	public void ChangeToPurchaseMode()
	{
		PriceGroup price = LevelManager.Instance.CalculateTryAgainPrice();
		if (priceLabel != null)
			priceLabel.text = Custom.ToCurrency(price.amount);
		if (purchaseOffer != null)
			purchaseOffer.SetActive(true);
	}

	/// <summary>
	/// The purchase offer's button: pays the price and continues (LevelManager.TryAgain).
	/// </summary>
	public void Purchase()
	{
		if (LevelManager.Instance.levelState != LevelState.Timeout)
			return;
		LevelManager.Instance.TryAgain();
	}
}
