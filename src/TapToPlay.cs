/*
 * Resumes play from the pause screen. A click notifies the parent OnPauseUI and raises
 * OnGamePaused(false); enabling the button makes LevelUIs show the in-game panel.
 */
using UnityEngine;

#pragma warning disable 618

public class TapToPlay : MonoBehaviour
{
    void OnClick()
    {
        GetComponentInParent<OnPauseUI>().TapToPlayClicked();

        if (Delegates.OnGamePaused != null)
        {
            Delegates.OnGamePaused(false);
        }
    }

    void OnEnable()
    {
        LevelUIs.Instance.PrepareForUnpause();
    }
}
