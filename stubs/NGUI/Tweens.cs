// Stand-in for NGUI (the UI plug-in): tweens; not NGUI's own code. Written from the game's calls.
// Nothing animates here: Begin sets the end value (to) at once and then runs onFinished; the delay is kept.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	/// <summary>The tween whose onFinished callbacks are running.</summary>
	public static UITweener current;

	public float delay;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	/// <summary>Sets the end value (to) at once, then runs onFinished with current set to this tween.</summary>
	protected void Play()
	{
		Apply();
		enabled = false;
		UITweener previous = current;
		current = this;
		try
		{
			EventDelegate.Execute(onFinished);
		}
		finally
		{
			current = previous;
		}
	}

	/// <summary>Applies the end value.</summary>
	protected abstract void Apply();

	/// <summary>Gets (or adds) the tween of type T on go and sets its delay.</summary>
	protected static T Prepare<T>(GameObject go, float delay) where T : UITweener
	{
		T tween = NGUITools.AddMissingComponent<T>(go);
		tween.delay = delay;
		return tween;
	}
}

/// <summary>Sets the alpha of the panel or widget on the object (or the first one below it).</summary>
public class TweenAlpha : UITweener
{
	public float to = 1f;

	private UIRect mRect;

	private UIRect rect
	{
		get
		{
			if (mRect == null)
			{
				mRect = GetComponent<UIRect>();
				if (mRect == null)
				{
					mRect = GetComponentInChildren<UIRect>();
				}
			}
			return mRect;
		}
	}

	protected override void Apply()
	{
		if (rect != null)
		{
			rect.alpha = to;
		}
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
	{
		TweenAlpha tween = Prepare<TweenAlpha>(go, delay);
		tween.to = alpha;
		tween.Play();
		return tween;
	}
}

/// <summary>Sets the fill amount of the sprite on the object.</summary>
public class TweenFill : UITweener
{
	public float to = 1f;

	private UIBasicSprite mSprite;

	private UIBasicSprite sprite
	{
		get
		{
			if (mSprite == null)
			{
				mSprite = GetComponent<UIBasicSprite>();
			}
			return mSprite;
		}
	}

	protected override void Apply()
	{
		if (sprite != null)
		{
			sprite.fillAmount = to;
		}
	}

	public static TweenFill Begin(GameObject go, float duration, float fill)
	{
		TweenFill tween = Prepare<TweenFill>(go, 0f);
		tween.to = fill;
		tween.Play();
		return tween;
	}
}

/// <summary>Sets the object's local scale.</summary>
public class TweenScale : UITweener
{
	public Vector3 to = Vector3.one;

	protected override void Apply()
	{
		transform.localScale = to;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Prepare<TweenScale>(go, 0f);
		tween.to = scale;
		tween.Play();
		return tween;
	}
}

/// <summary>Sets the object's local position.</summary>
public class TweenPosition : UITweener
{
	public Vector3 to;

	protected override void Apply()
	{
		transform.localPosition = to;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = Prepare<TweenPosition>(go, 0f);
		tween.to = pos;
		tween.Play();
		return tween;
	}
}
