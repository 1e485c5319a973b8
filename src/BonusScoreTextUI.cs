using UnityEngine;

/// <summary>
/// Bonus stage counter of the cones hit, out of the cones of the stage; it pops at every hit.
/// </summary>
public class BonusScoreTextUI : MonoBehaviour
{
	[SerializeField]
	private UILabel scoreLabel;
	[SerializeField]
	private float popScale = 1.3f;
	[SerializeField]
	private float popDuration = 0.15f;

	void OnEnable()
	{
		TrackingCarInfo player = CachedComponents.Instance != null ? CachedComponents.Instance.playerTrackingInfo : null;
		Show(player != null ? player.bonusScore : 0);
	}

	public void BonusPlus(int bonusScore)
	{
		Show(bonusScore);
		scoreLabel.transform.localScale = Vector3.one * popScale;
		TweenScale.Begin(scoreLabel.gameObject, popDuration, Vector3.one);
	}

	void Show(int bonusScore)
	{
		int total = CachedComponents.Instance != null ? CachedComponents.Instance.dubCount : 0;
		scoreLabel.text = Custom.ToStringFormat(bonusScore) + " / " + Custom.ToStringFormat(total);
	}
}
