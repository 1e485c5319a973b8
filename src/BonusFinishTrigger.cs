/*
 * Reports a finished bonus round to the player's tracking info when a player-layer collider enters
 * during a playing bonus stage.
 */
using UnityEngine;

public class BonusFinishTrigger : MonoBehaviour
{
	private void OnTriggerEnter(Collider col)
	{
		int layer = col.gameObject.layer;
		if( LevelManager.Instance.isBonusStage && Layers.isPlayerLayer(layer) && LevelManager.Instance.isPlayingState ){
			CachedComponents.Instance.playerTrackingInfo.BonusRoundFinished();
		}
	}
}
