/*
 * Runs in the editor as well as in play mode. While playing, enabling it resets GameManager and
 * stops there. In the editor it finds a child UIGrid if none is assigned and repositions it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CreateModeNodes : MonoBehaviour {

	[SerializeField]
	private GameObject modePrefab;

	[SerializeField]
	private UIGrid grid;

	private Transform parent;

	private ModeDB modeDB;

	[ExecuteInEditMode]
	private void OnEnable () {
		if (Application.isPlaying) {
			GameManager.Instance.Reset ();
			return;
		}		
		if (!grid) {
			grid = GetComponentInChildren<UIGrid> ();
		}
		parent = grid.transform;
		grid.Reposition ();
	}
}
