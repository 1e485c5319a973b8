/*
 * When anything enters this trigger during BeforeRace, it tells the level UI that a round will
 * start, if that UI exists.
 */
using UnityEngine;
public class RoundTrigger : MonoBehaviour
{
    private void OnTriggerEnter()
    {
        if(LevelUIs.Instance == null)
        {
            return;
        }
        if (LevelManager.Instance.levelState == LevelState.BeforeRace)
        {
            LevelUIs.Instance.OnRoundWillStart();
        }
    }
}
