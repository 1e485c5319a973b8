/*
 * While enabled, keeps the panel transparent and the vs screen off, and listens to
 * Delegates.OnChallengeStarted. When a challenge starts, it fades the panel in over 0.3 seconds
 * and turns the vs screen on. OnDisable removes the handler.
 */
using UnityEngine;

/// <summary>
/// Challange basladigi zaman, vsscreeni on-off eder.
/// </summary>
public class VsListener : MonoBehaviour {

	[SerializeField]
	private GameObject vsScreen;
	
	private UIPanel panel;

	private void Awake() {
		panel = GetComponent<UIPanel>();
	}
	
	private void OnEnable() {
		panel.alpha = 0;
		vsScreen.SetActive(false);
		Delegates.OnChallengeStarted += OnChallengeStarted;
	}	
	
	private void OnDisable() {
		Delegates.OnChallengeStarted -= OnChallengeStarted;
	}
	
	private void OnChallengeStarted() {
		TweenAlpha.Begin(gameObject, 0.3f, 1);
		vsScreen.SetActive(true);
	}

}
