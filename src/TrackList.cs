/*
 * Clears the child UIGrid's nodes each time it is enabled, looking the grid up again on every
 * enable.
 */
using UnityEngine;

public class TrackList : MonoBehaviour {
	
	[SerializeField]
	private GameObject trackNode;
	
	private UIGrid grid;
	

	private void OnEnable() {
		grid = GetComponentInChildren<UIGrid> ();
		Custom.ClearNodes (grid.transform);
	}

	private void CreateNodes() {
		for(int i = 0; i < GameManager.Instance.tracks.Length; i++) {
			Custom.CreateObject(trackNode);
		}
	}


}
