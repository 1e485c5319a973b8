/*
 * On enable, shows the challenger window or the challenged window by comparing the current game
 * mode type with ChallengerMode and ChallengedMode. For any other mode both windows stay hidden.
 */
using UnityEngine;

public class ChooseChallengeWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject challengerWindow;

    [SerializeField]
    private GameObject challengedWindow;

    void OnEnable()
    {
        challengerWindow.SetActive(GameManager.Instance.currentGameMode.Equals(typeof(ChallengerMode)));
        challengedWindow.SetActive(GameManager.Instance.currentGameMode.Equals(typeof(ChallengedMode)));
    }
}
