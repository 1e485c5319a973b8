/*
 * On click, stops all audio and any parent ResultListUI, then asks GameManager to go back to the
 * main menu.
 */
using UnityEngine;
#pragma warning disable 618

public class SwitchLevel : MonoBehaviour
{
    [SerializeField]
    private bool isNextButton = true;

    void OnClick()
    {
        if (!enabled)
        {
            return;
        }

        AudioController.Instance.StopAll();

        var resultList = GetComponentInParent<ResultListUI>();
        if (resultList != null)
        {
            resultList.Stop();
        }

        // The component disables itself, so the enabled check above ignores any further clicks.
        enabled = false;

        BackToMenuAction();
    }

    void BackToMenuAction()
    {
        GameManager.Instance.BackToMainMenu(0.6f);
    }
}
