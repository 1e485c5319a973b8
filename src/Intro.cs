using System.Collections;
using UnityEngine;

/// <summary>
/// The opening of every round and of every respawn: a cover over the screen that fades away. A
/// round's opening also leads the round on: once the cover is gone it is BeforeRace (the round
/// or bonus stage is announced at the RoundTrigger), and after the announcement NotStarted, when
/// the GetReadyTrigger makes it Ready.
/// </summary>
public class Intro : MonoBehaviour
{
	[SerializeField]
	private UIWidget cover;
	[SerializeField]
	private float introDuration = 1f;
	[SerializeField]
	private float announceDuration = 2f;
	[SerializeField]
	private float refreshDuration = 0.5f;

	public void OnLevelSetted()
	{
		StopAllCoroutines();
		if (Delegates.OnLevelSetted != null)
			Delegates.OnLevelSetted();
		StartCoroutine(RoundIntro());
	}

	public void Refresh()
	{
		Fade(refreshDuration);
	}

	IEnumerator RoundIntro()
	{
		Fade(introDuration);
		yield return Yielders.Get(introDuration);
		if (LevelManager.Instance == null || LevelManager.Instance.levelState != LevelState.Initialize)
			yield break;
		LevelManager.Instance.ChangeLevelState(LevelState.BeforeRace);

		yield return Yielders.Get(announceDuration);
		if (LevelManager.Instance.levelState != LevelState.BeforeRace)
			yield break;
		LevelManager.Instance.ChangeLevelState(LevelState.NotStarted);
	}

	void Fade(float duration)
	{
		if (cover == null)
			return;
		cover.alpha = 1f;
		TweenAlpha.Begin(cover.gameObject, duration, 0f);
	}
}
