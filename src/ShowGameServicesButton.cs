/*
 * A menu button that runs its MenuButton action only once game services are ready. When
 * PrepareGameServices returns false, it waits for the OnGameServicesReady event; otherwise it
 * proceeds at once.
 */
using UnityEngine;

public class ShowGameServicesButton : MenuButton
{
    public override void OnClick()
    {
        if(!GameManager.Instance.PrepareGameServices())
        {
            // The handler is removed before being added, so repeated clicks leave a single
            // subscription.
            Delegates.OnGameServicesReady -= OnGameServicesReady;
            Delegates.OnGameServicesReady += OnGameServicesReady;
        }
        else
        {
            OnGameServicesReady(true);
        }
    }

    void OnDisable()
    {
        Delegates.OnGameServicesReady -= OnGameServicesReady;
    }

    void OnGameServicesReady(bool success)
    {
        // The handler removes itself, so each wait is answered once.
        Delegates.OnGameServicesReady -= OnGameServicesReady;

        if (Delegates.OnSomethingLoading != null)
        {
            // The loading callback is invoked before the success check, so it also runs when
            // preparation fails.
            Delegates.OnSomethingLoading(false, string.Empty, string.Empty, 1f, true, 5);
        }

        if (success)
        {
            base.OnClick();
        }
    }
}
