/*
 * Moves the level from NotStarted to Ready on any trigger entry and shows the get-ready UI and
 * counter.
 */
using UnityEngine;

public class GetReadyTrigger : MonoBehaviour
{
	private void OnTriggerEnter()
	{
		if(LevelManager.Instance.levelState != LevelState.NotStarted)
			return;

		LevelManager.Instance.ChangeLevelState(LevelState.Ready);
		LevelUIs.Instance.OnGetReady();
		LevelUIs.Instance.ShowCounter();
	}
}
