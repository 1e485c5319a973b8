using System.Collections;
using UnityEngine;

/// <summary>
/// The countdown on LevelUIs' counter window, shown when the round gets Ready (and again after a
/// revive): it counts down and starts the round.
/// </summary>
public class CounterWindow : MonoBehaviour
{
	[SerializeField]
	private UILabel counterLabel;
	[SerializeField]
	private int count = 3;
	[SerializeField]
	private float stepDuration = 1f;

	void OnEnable()
	{
		StartCoroutine(CountDown());
	}

	IEnumerator CountDown()
	{
		for (int i = count; i > 0; i--)
		{
			if (counterLabel != null)
				counterLabel.text = Custom.ToStringFormat(i);
			yield return Yielders.Get(stepDuration);
		}

		if (LevelManager.Instance != null && LevelManager.Instance.levelState == LevelState.Ready)
			LevelManager.Instance.ChangeLevelState(LevelState.Started);
		gameObject.SetActive(false);
	}
}
