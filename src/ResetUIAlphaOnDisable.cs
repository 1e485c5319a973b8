/*
 * Sets the widget's alpha to zero on disable so it starts invisible when enabled again.
 */
using UnityEngine;

public class ResetUIAlphaOnDisable : MonoBehaviour
{
	private UIWidget widget;

	private void Awake()
	{
		widget = GetComponent<UIWidget>();
	}
	
	private void OnDisable()
	{
		if (widget != null)
			widget.alpha = 0;
	}
}
