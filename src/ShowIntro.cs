/*
 * Plays the intro as a timed fade sequence over four screens, then loads the Menu scene. Screens 0
 * and 1 each fade in, wait, and fade out again. Screen 2 fades in, and screen 3 joins one wait
 * later; both stay visible until the scene changes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class ShowIntro : MonoBehaviour
{
    [SerializeField] private GameObject[] screens = new GameObject[4];

    IEnumerator Start()
    {
        TweenAlpha.Begin(screens[0], 2f, 1, 0);
        yield return Yielders.Get(7f);
        TweenAlpha.Begin(screens[0], 0.5f, 0, 0);
        yield return Yielders.Get(0.5f);

        TweenAlpha.Begin(screens[1], 1f, 1, 0);
        yield return Yielders.Get(3f);
        TweenAlpha.Begin(screens[1], 0.5f, 0, 0);
        yield return Yielders.Get(0.5f);

        TweenAlpha.Begin(screens[2], 1f, 1, 0);
        yield return Yielders.Get(1f);
        TweenAlpha.Begin(screens[3], 0.5f, 1, 0);
        yield return Yielders.Get(3f);

        LoadMainMenu();
    }

    void LoadMainMenu()
    {
		SceneManager.LoadScene("Menu");
    }
}
