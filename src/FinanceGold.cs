/*
 * Shows the player's gold on a UILabel and animates each change by counting from the displayed
 * value to the current finance value over half a second. Awake shows the starting value at once.
 * OnEnable subscribes to Delegates.OnFinanceChanged, and OnDisable unsubscribes. Only Gold-type
 * change events start a count, after a 0.1 second delay, and UpdateGold lets other code start one
 * directly.
 */
using UnityEngine;
using System.Collections;

public class FinanceGold : MonoBehaviour {

	UILabel label;

    public static FinanceGold Instance;

    PlayUISound sound;
    /// <summary>
    /// Gold holds the figure now on the label, and each count starts from it, so a count that
    /// begins mid-animation continues from the partly counted value.
    /// </summary>
    long Gold = 0;
    float duration = 0.5f;
    long totalGold = 0;
    long score = 0;

    void Awake()
    {
        Instance = this;
        label = GetComponent<UILabel>();
        totalGold = GameManager.Instance.finance.gold;
        label.text = Custom.ToCurrency(totalGold);
        sound = GetComponent<PlayUISound>();
        Gold = totalGold;
    }

    void OnEnable()
    {

        Delegates.OnFinanceChanged += OnFinanceChanged;
        UpdateGold(0f);
    }

    void OnDisable()
    {
        Delegates.OnFinanceChanged -= OnFinanceChanged;

    }

    public void UpdateGold(float delay = 0f)
    {
        StartCoroutine(CountTo(delay));
    }

    IEnumerator CountTo(float delay = 0f)
    {

        if (delay > 0)
        {
            yield return Yielders.Get(delay);
        }


        totalGold = GameManager.Instance.finance.gold;

        score = Gold;


        long target = totalGold;
        // When the display already matches the finance value, the count ends with no sound and no
        // label change.
        if (target == score)
        {
            StopCoroutine(CountTo(delay));
            yield break;
        }

        long start = score;

        try
        {
            sound.PlayIfCan();
            
        }
        catch
        {
            
        }

        float timer = 0.0f;
        while (timer < duration)
        {
            try
            {
                float progress = timer / duration;
                // Example: start 100, target 300, timer 0.25 gives progress 0.5 and a label of
                // 200. The cast to long drops any fraction.
                score = (long)Mathf.Lerp(start, target, progress);
                Gold = score;
                label.text = Custom.ToCurrency(Gold);
            }
            catch
            {

            }

            yield return null;
            // The timer advances only after the yield, so the first frame shows the start value
            // and the loop can end just short of the target.
            timer += Time.deltaTime;
        }


        try
        {
            
        }
        catch
        {
            
        }
        // The final assignment makes the label end on the exact target, because the loop exits
        // before progress reaches 1.
        score = target;
        Gold = score;

        label.text = Custom.ToCurrency(Gold);


        StopCoroutine(CountTo(delay));

    }

    void OnFinanceChanged(PriceType type)
    {
        if (type == PriceType.Gold)
        {
            StartCoroutine(CountTo(0.1f));
        }
    }

}
