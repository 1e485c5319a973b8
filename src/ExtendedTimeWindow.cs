using System.Collections;
using UnityEngine;

/// <summary>
/// "+N s" popup of a checkpoint: it fades in, stays a moment and fades out.
/// </summary>
public class ExtendedTimeWindow : MonoBehaviour
{
	[SerializeField]
	private UILabel timeLabel;
	[SerializeField]
	private float showDuration = 1.5f;
	[SerializeField]
	private float fadeDuration = 0.3f;

	public void FadeIn(float extendedTime)
	{
		timeLabel.text = Custom.ToExtendedTimeScore(Mathf.RoundToInt(extendedTime));
		StopAllCoroutines();
		StartCoroutine(Show());
	}

	IEnumerator Show()
	{
		TweenAlpha.Begin(gameObject, fadeDuration, 1f);
		yield return Yielders.Get(showDuration);
		TweenAlpha.Begin(gameObject, fadeDuration, 0f);
		yield return Yielders.Get(fadeDuration);
		gameObject.SetActive(false);
	}
}
