using UnityEngine;

/// <summary>
/// Fades this object's widget or panel from `from` to `to`, and back. The tweens run on real
/// time, so they also play while the game is paused.
/// </summary>
public class AlphaTweener : MonoBehaviour
{
	public float from = 0f;

	public float to = 1f;

	public float duration = 0.3f;

	/// <summary>
	/// Plays towards `to`. With restart the alpha first jumps back to `from`; otherwise it goes
	/// on from the alpha it has now.
	/// </summary>
	public void Tween(bool restart = false)
	{
		if (restart)
		{
			SetAlpha(from);
		}
		Play(to, duration);
	}

	/// <summary>
	/// Plays back to `from`; a negative duration means the tweener's own duration.
	/// </summary>
	public void Reverse(float newDuration = -1f)
	{
		Play(from, newDuration < 0f ? duration : newDuration);
	}

	private void SetAlpha(float alpha)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.alpha = alpha;
		}
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.alpha = alpha;
		}
	}

	private void Play(float alpha, float time)
	{
		UITweener tween = TweenAlpha.Begin(gameObject, time, alpha);
		tween.ignoreTimeScale = true;
	}
}
