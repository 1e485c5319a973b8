/*
 * Forwards player-layer entries to CachedComponents.PassCheckpoint with the index from SetIndex,
 * only in survival missions with a user vehicle and not after game over or a finished round.
 */
using UnityEngine;

public class CheckpointTrigger : MonoBehaviour
{
	private int index;
	private UserVehicle currentVehicle;
#pragma warning disable
	public float roundSureYuzdesi = 1;
	[HideInInspector]
	public int waypointInd = -1;

	private void Awake()
	{
		if (GameManager.Instance == null)
			return;

		if (!GameManager.Instance.HasSurvivalMission ()) {
			enabled = false;
			return;
		}

		currentVehicle = GameManager.Instance.GetUserCurrentVehicle();
		if (currentVehicle == null) {
			enabled = false;
			return;
		}
	}
	
	private void OnTriggerEnter(Collider col)
	{
		// Unity still sends trigger events to disabled behaviours, so the enabled state set in
		// Awake is checked here.
		if (!enabled)
			return;

		if (!Layers.isPlayerLayer(col.gameObject.layer))
			return;

		if (LevelManager.Instance == null)
			return;

		if(LevelManager.Instance.levelState.Equals(LevelState.GameOver) || LevelManager.Instance.levelState.Equals(LevelState.RoundFinished))
			return;
		
		CachedComponents.Instance.PassCheckpoint (index);
	}

	public void SetIndex(int _index, int _wayInd){
		index = _index;
		waypointInd = _wayInd;
	}
}
