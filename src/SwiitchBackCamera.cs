/*
 * Passes the button's pressed state to BackCamera on the cached vehicle camera controller, on both
 * press and release.
 */
using UnityEngine;
#pragma warning disable 618

public class SwiitchBackCamera : MonoBehaviour
{
    void OnPress(bool isPressed)
    {
        CachedComponents.Instance.vehicleCameraController.BackCamera(isPressed);
    }
}
