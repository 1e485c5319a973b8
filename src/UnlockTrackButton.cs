/*
 * Passes a click to the nearest parent TrackNode, which unlocks its track and redraws the tile.
 */
using UnityEngine;

public class UnlockTrackButton : MonoBehaviour {

	private void OnClick() {
		GetComponentInParent<TrackNode> ().UnlockTrack ();
	}

}
