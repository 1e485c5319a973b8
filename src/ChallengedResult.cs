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
        // A lost challenge keeps a score of 0 (AbortChallengedGame), so the loss is read from the result.
        lost.SetActive(GameManager.Instance.currentChallengeResult.isLoser(GameManager.Instance.clientId));
        draw.SetActive(GameManager.Instance.currentChallengedGame.isChallengeDraw());
    }
}
