using UnityEngine;

#pragma warning disable 618

public class GameOverReplayButton : MonoBehaviour
{
    /// <summary>
    /// Empty handler, so the click has no effect.
    /// </summary>
    void OnClick()
    {
    }
}
