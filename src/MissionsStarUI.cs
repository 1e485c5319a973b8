/*
 * On enable, sets every star to empty, then fills the first completedMissionCount stars from the
 * level results. With 3 stars and a count of 2, stars 0 and 1 are filled. filledStars must be at
 * least as long as emptyStars and at least as long as that count.
 */
using UnityEngine;

public class MissionsStarUI : MonoBehaviour
{
    [SerializeField]
    private GameObject[] emptyStars;

    [SerializeField]
    private GameObject[] filledStars;

    void OnEnable()
    {
        for (int i = 0; i < emptyStars.Length; i++)
        {
            emptyStars[i].SetActive(true);
            filledStars[i].SetActive(false);

        }

        for (int i = 0; i < LevelManager.Instance.results.completedMissionCount; i++)
        {
            filledStars[i].SetActive(true);
        }
    }
}
