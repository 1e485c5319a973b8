/*
 * Sends the press and release of an on-screen button to the vehicle controller, as the action
 * chosen by the serialized ControlButtonType.
 */
using UnityEngine;
#pragma warning disable 618

public class ControlButton : MonoBehaviour
{
    [SerializeField]
    private ControlButtonType button;

    private VehicleController control;

    /// <summary>
    /// isPressed is true on press and false on release, and it is passed on as the held state of
    /// the action.
    /// </summary>
    public void OnPress(bool isPressed)
    {
        SetTouchedButton(isPressed);
    }

    private void SetTouchedButton(bool touched)
    {
        // The controller is fetched from CachedComponents on every press or release, so input goes
        // to whichever vehicle is cached at that moment.
        control = CachedComponents.Instance.vehicleController;
        switch (button)
        {
            case ControlButtonType.Left:
                control.SteerLeft(touched);
                break;
            case ControlButtonType.Right:
                control.SteerRight(touched);
                break;
            case ControlButtonType.Forward:
                control.MoveForward(touched);
                break;
            case ControlButtonType.Backward:
                control.MoveBackward(touched);
                break;
            case ControlButtonType.Handbrake:
                control.Handbrake(touched);
                break;
        }
    }
}
