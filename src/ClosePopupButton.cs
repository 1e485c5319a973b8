using UnityEngine;

/// <summary>
/// The class name must match the file name so Unity can attach the script.
/// </summary>
public class ClosePopupButton : MonoBehaviour //klasörlsüz oldugundan cs dosyasının ismi bu class ile aynı olmalı
{
    private void OnClick()
    {
        // Closes a popup by going straight to the main screen, not one step back.
        MenuManager.Instance.ShowMainScreen(true);
    }
}
