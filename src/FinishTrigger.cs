/*
 * On each trigger entry, checks whether the level state is Started.
 */
using UnityEngine;

public class FinishTrigger : MonoBehaviour
{

	private void OnTriggerEnter(Collider col)
	{
		if(LevelManager.Instance.levelState.Equals(LevelState.Started)){

		}
	}

}
