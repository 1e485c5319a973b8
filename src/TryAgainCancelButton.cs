/*
 * On click, ends the game through LevelManager.GameFinished, unless the level is in its Started
 * state.
 */
using UnityEngine;
#pragma warning disable 618

public class TryAgainCancelButton : MonoBehaviour
{
    void OnClick()
    {
        if (!LevelManager.Instance.levelState.Equals(LevelState.Started))
        {
            LevelManager.Instance.GameFinished();
        }
    }
    
}
