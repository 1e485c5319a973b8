using UnityEngine;

/// <summary>
/// Scales this object from the scale it was laid out with to `to`, and back. The tweens run on
/// real time, so they also play while the game is paused.
/// </summary>
public class ScaleTweener : MonoBehaviour
{
	public Vector3 to = Vector3.one;

	public float duration = 0.3f;

	private Vector3 from;
	private bool fromSet;

	void Awake()
	{
		StoreFrom();
	}

	/// <summary>
	/// Plays towards `to`. With restart the object first jumps back to its start scale; otherwise
	/// it goes on from the scale it has now (e.g. halfway through a reverse).
	/// </summary>
	public void Tween(bool restart)
	{
		StoreFrom();
		if (restart)
		{
			transform.localScale = from;
		}
		Play(to, duration);
	}

	/// <summary>
	/// Plays back to the start scale; a negative duration means the tweener's own duration.
	/// </summary>
	public void Reverse(float newDuration)
	{
		StoreFrom();
		Play(from, newDuration < 0f ? duration : newDuration);
	}

	/// <summary>
	/// The start scale is taken once, before any tween has changed it; the tweener may be used
	/// before its object has ever been active.
	/// </summary>
	private void StoreFrom()
	{
		if (fromSet)
		{
			return;
		}
		from = transform.localScale;
		fromSet = true;
	}

	private void Play(Vector3 scale, float time)
	{
		UITweener tween = TweenScale.Begin(gameObject, time, scale);
		tween.ignoreTimeScale = true;
	}
}
