using UnityEngine;

/// <summary>
/// Two-state switch: a click flips the state and slides the knob one step in the direction of
/// sign. The knob keeps where it was left, so a subclass that sets the state itself (OnEnable)
/// only refreshes the state objects through SetState.
/// </summary>
public class UISwitchButton : MonoBehaviour
{
	[SerializeField]
	protected Transform knob;

	/// <summary>
	/// Distance the knob slides along x on each click.
	/// </summary>
	[SerializeField]
	protected float knobStep = 40f;

	[SerializeField]
	protected float duration = 0.15f;

	/// <summary>
	/// Shown while the switch is on; hidden while it is off.
	/// </summary>
	[SerializeField]
	protected GameObject[] activeObjs;

	/// <summary>
	/// Shown while the switch is off; hidden while it is on.
	/// </summary>
	[SerializeField]
	protected GameObject[] inactiveObjs;

	[HideInInspector]
	public bool active = true;

	/// <summary>
	/// Direction of the next knob slide: 1 to the right, -1 to the left. The base click turns it
	/// round after each slide; a subclass may set it before calling the base click.
	/// </summary>
	[HideInInspector]
	public int sign = 1;

	public virtual void Awake()
	{
		SetState();
	}

	public virtual void OnClick()
	{
		active = !active;

		if (knob != null)
		{
			Vector3 to = knob.localPosition + new Vector3(sign * knobStep, 0f, 0f);
			UITweener tween = TweenPosition.Begin(knob.gameObject, duration, to);
			tween.ignoreTimeScale = true;
		}
		sign = -sign;

		SetState();
	}

	/// <summary>
	/// Shows the objects of the current state and hides those of the other one.
	/// </summary>
	public void SetState()
	{
		SetObjs(activeObjs, active);
		SetObjs(inactiveObjs, !active);
	}

	private void SetObjs(GameObject[] objs, bool show)
	{
		if (objs == null)
		{
			return;
		}
		for (int i = 0; i < objs.Length; i++)
		{
			if (objs[i] != null)
			{
				objs[i].SetActive(show);
			}
		}
	}
}
