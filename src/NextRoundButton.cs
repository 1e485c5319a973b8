using UnityEngine;
#pragma warning disable 618

/// <summary>
/// Button of the round and bonus stage results: the next round. A game without a countdown (a
/// challenge's time trial) has no next round, so there it ends the game.
/// </summary>
public class NextRoundButton : MonoBehaviour
{
	void OnClick()
	{
		if (!enabled)
			return;

		LevelState state = LevelManager.Instance.levelState;
		if (state != LevelState.RoundFinished && state != LevelState.BonusRoundFinished)
			return;

		ResultListUI resultList = GetComponentInParent<ResultListUI>();
		if (resultList != null)
			resultList.Stop();

		if (GameManager.Instance.levelCountDownTimer > 0)
			LevelManager.Instance.InitializeLevelAction();
		else
			LevelManager.Instance.GameFinished();
	}
}
