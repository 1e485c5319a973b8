/*
 * Shows or hides a loading overlay in response to Delegates.OnSomethingLoading events. It
 * subscribes while enabled. A loading event fades the panel in, sets localized text and can
 * schedule an automatic hide.
 */
using UnityEngine;

public class ProcessingWindowUI : MonoBehaviour
{
    UIPanel processingPanel;
    UICustomLocalize processingLocalize;

    void OnEnable()
    {
        processingPanel = GetComponent<UIPanel>();
        if (processingPanel)
        {
            processingLocalize = GetComponentInChildren<UICustomLocalize>();
        }
       
        // Subscribed here and removed in OnDisable, so an inactive window receives no events.
        Delegates.OnSomethingLoading += OnSomethingLoading;
    }

    void OnDisable()
    {
        Delegates.OnSomethingLoading -= OnSomethingLoading;
    }

    void OnSomethingLoading(bool isLoading, string localizeKey = "", string replacement = "", float panelAlpha = 1f, bool autoHide = true, float hideDelay = 5f)
    {
        // Forces normal game speed on every loading event, including when the game is paused.
        Time.timeScale = 1f;
        if (!processingPanel)
        {
            gameObject.SetActive(false);
            return;
        }

        // Cancels any earlier auto-hide, so the newest request restarts the timer, 5 s by default.
        CancelInvoke(nameof(AutoHideProcessWindow));

        if (isLoading)
        {
            TweenAlpha.Begin(gameObject, .15f, panelAlpha, 0f);
            if (!string.IsNullOrEmpty(localizeKey))
            {
                // The replacement string is wrapped in a one-element array for the localizer.
                processingLocalize.Localize(localizeKey, new string[] { replacement });
            }
            if (autoHide)
            {
                Invoke(nameof(AutoHideProcessWindow), hideDelay);
            }
        }
        else
        {
            // Loading finished: fades the panel to zero over 0.2 s.
            TweenAlpha.Begin(gameObject, .2f, 0, 0);
        }
    }

    void AutoHideProcessWindow()
    {
        processingPanel.alpha = 0f;
    }
    public void HideProcessingUI()
    {
		processingPanel.alpha = 0f;
    }

}
