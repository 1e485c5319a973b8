using System.Collections;
using UnityEngine;

/// <summary>
/// Overtake combo popup: the combo and its points. It dims when the combo window is about to
/// close and fades out when the combo ends.
/// </summary>
public class OvertakedWindow : MonoBehaviour
{
	[SerializeField]
	private UILabel comboLabel;
	[SerializeField]
	private UILabel ptsLabel;
	[SerializeField]
	private float fadeDuration = 0.2f;
	[SerializeField]
	private float willFinishAlpha = 0.5f;

	public void FadeIn(int combo, int pts)
	{
		StopAllCoroutines();
		comboLabel.text = "x" + Custom.ToStringFormat(combo);
		ptsLabel.text = "+" + Custom.ToStringFormat(pts);
		TweenAlpha.Begin(gameObject, fadeDuration, 1f);
	}

	public void WillFinished()
	{
		TweenAlpha.Begin(gameObject, fadeDuration, willFinishAlpha);
	}

	/// <summary>
	/// A hidden popup has nothing to fade.
	/// </summary>
	public void FadeOut()
	{
		if (!gameObject.activeInHierarchy)
			return;
		StopAllCoroutines();
		StartCoroutine(Hide());
	}

	IEnumerator Hide()
	{
		TweenAlpha.Begin(gameObject, fadeDuration, 0f);
		yield return Yielders.Get(fadeDuration);
		gameObject.SetActive(false);
	}
}
