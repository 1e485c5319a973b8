/*
 * Fades the alpha of any UIPanel, UISprite or UIWidget on this object. On enable it resets them to
 * fromAlpha and, unless manual, tweens to toAlpha. FadeOut schedules FadeMeOut and optionally Hide
 * by name through Invoke. fadeOutDuration carries the duration to FadeMeOut.
 */
using UnityEngine;

public class OnEnableAlpha : MonoBehaviour 
{
	
	[SerializeField]
	private bool manual;

	[SerializeField]
	private float duration = 1.0f;

	[SerializeField]
	private float delay; 

	[SerializeField]
	private float toAlpha = 1.0f;

	[SerializeField] 
	private bool hideOnFinished;

	[SerializeField]
	private float fromAlpha = 0f;

	private UIPanel panel;

	private UISprite sprite;

	private UIWidget widget;

	string hideFunc = "Hide";
	string fadeOut = "FadeMeOut";
	float fadeOutDuration = 0.0f;

	void Awake () 
	{
		panel = GetComponent<UIPanel> ();
		sprite = GetComponent<UISprite> ();
		widget = GetComponent<UIWidget>();
	}

	void OnEnable()
	{
		fadeOutDuration = duration;
		// Reuses the reset so every enable starts from fromAlpha, not the alpha left by the last
		// fade.
		OnDisable ();
		if (!manual) 
		{
			Tween ();
		}
	}

	void OnDisable()
	{
		if (panel != null) 
		{
			panel.alpha = fromAlpha;
		}
		if (sprite != null) 
		{
			sprite.alpha = fromAlpha;
		}
		if (widget != null)
		{
			widget.alpha = fromAlpha;
		}
	}

	public void FadeOut(bool hide = true, float delay = 0.0f, float newDuration = 0.0f)
	{
		// Zero means no override, so the inspector duration is used.
		if (newDuration == 0.0f) 
		{
			newDuration = duration;
		}

		fadeOutDuration = newDuration;
		CancelInvoke (hideFunc);
		if (hide) 
		{
			// The deactivation waits for the whole fade plus 0.3 s, e.g. duration 1 and delay 0.5
			// give 1.8 s.
			Invoke (hideFunc, fadeOutDuration + delay + 0.3f);
		}
		
		CancelInvoke (fadeOut);
		Invoke (fadeOut, delay);
	}

	void FadeMeOut()
	{
		// Fades back to fromAlpha rather than to zero.
		TweenAlpha.Begin (gameObject, fadeOutDuration, fromAlpha, 0.0f);
	}

	void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Tween()
	{
		TweenAlpha.Begin (gameObject, duration, toAlpha, 0.0f).delay = delay;
		if (hideOnFinished) 
		{
			// Same timing as FadeOut: with delay 0.5 and duration 1, the object deactivates at 1.8
			// s.
			Invoke (hideFunc, delay + duration + 0.3f);		
		}
	}
}
