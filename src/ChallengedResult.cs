using UnityEngine;

public class ChallengedResult : MonoBehaviour
{
    [SerializeField]
    private GameObject win;
    [SerializeField]
    private GameObject lost;
    [SerializeField]
    private GameObject draw;

    /// <summary>
    /// Each marker follows its own check, so whether more than one shows depends on those results.
    /// </summary>
    void OnEnable()
    {
        win.SetActive(GameManager.Instance.currentChallengedGame.isWinner());
        lost.SetActive(GameManager.Instance.currentChallengedGame.isLoser());
        draw.SetActive(GameManager.Instance.currentChallengedGame.isChallengeDraw());
    }
}
