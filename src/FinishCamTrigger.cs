/*
 * Restores normal time scale when a player-tagged collider enters.
 */
using UnityEngine;

public class FinishCamTrigger : MonoBehaviour
{
	private void OnTriggerEnter(Collider col)
	{
		if (col.tag.Equals(Tags.player))
			Time.timeScale = 1;
	}
}
