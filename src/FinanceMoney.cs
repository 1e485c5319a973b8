/*
 * Shows the player's money on a UILabel and counts it toward the finance value over half a second
 * whenever a Money-type change event arrives. Unlike the gold display, enabling snaps the label
 * straight to the current value with no animation, and each animated count plays the coin sound
 * through AudioController.
 */
using UnityEngine;
using System.Collections;

public class FinanceMoney : MonoBehaviour
{

	UILabel label;
	
	public static FinanceMoney Instance;

	PlayUISound sound;
	long money = 0;
	float duration = 0.5f;
	long totalMoney			= 0;
	long score				= 0;

	void Awake()
	{
		Instance = this;
		label = GetComponent<UILabel>();
		totalMoney = GameManager.Instance.finance.money;
		label.text = Custom.ToCurrency(totalMoney);
		sound = GetComponent<PlayUISound>();
		money = totalMoney;
	}
	
	void OnEnable()
	{
		// The label is refreshed instantly before subscribing, so a value that changed while the
		// object was disabled is not animated.
		RefreshValue();
		Delegates.OnFinanceChanged += OnFinanceChanged;
	}
	
	void OnDisable()
	{
		Delegates.OnFinanceChanged -= OnFinanceChanged;
		
	}

	public void UpdateMoney(float delay = 0f)
	{
		StartCoroutine( CountTo(delay) );
	}
	
	/// <summary>
	/// RefreshValue also resets the money field, so the next count starts from this value.
	/// </summary>
	void RefreshValue()
	{
		money = GameManager.Instance.finance.money;
		label.text = Custom.ToCurrency(money);
	}
	
	IEnumerator CountTo(float delay = 0f)
	{
		
		if (delay > 0)
		{
			yield return Yielders.Get(delay);
		}
		
		
		totalMoney = GameManager.Instance.finance.money;
		
		score = money;
		
		long target = totalMoney;
		if (target == score)
		{
			StopCoroutine(CountTo(delay));
			yield break;
		}

		// The coin sound plays only when there is a difference to count.
		AudioController.Instance.Coin(true);
		
		long start = score; 

		
		float timer = 0.0f; 
		while (timer < duration)
		{
			try{
				float progress = timer / duration; 
				// Example: start 1000, target 500, progress 0.4 gives 800. The count runs downward
				// as easily as upward.
				score = (long)Mathf.Lerp(start, target, progress); 
				money = score;
				label.text = Custom.ToCurrency(money); 
			} catch(System.Exception ex){

			}
			
			yield return null; 
			timer += Time.deltaTime; 
		} 
		
		
		try{
			
		} catch(System.Exception ex){
			
		}
		score = target;
		money = score;
		
		label.text = Custom.ToCurrency(money); 
		
		
		StopCoroutine(CountTo(delay));
		
	}
	
	void OnFinanceChanged(PriceType type)
	{
		if (type == PriceType.Money)
		{
			StartCoroutine(CountTo(0.1f));
		}
	}

}
