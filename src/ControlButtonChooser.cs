/*
 * Shows the handbrake buttons only when a GameManager exists and the control type is Pro; Set must
 * be called to apply it.
 */
using UnityEngine;

public class ControlButtonChooser : MonoBehaviour
{
	[SerializeField]
	private GameObject[] handbrakes;

	public void Set()
	{
		bool state = GameManager.Instance != null && GameManager.Instance.options.ctrlType == ControlType.Pro;
		foreach(GameObject handbrake in handbrakes)
			handbrake.SetActive(state);
	}
}
