/*
 * Opens the paint panel; the button is greyed out when the shown car can't be painted.
 */
using UnityEngine;

public class GarageOpenPaintPanelButton : MonoBehaviour
{
    UIButton button;

    void Awake()
    {
        button = GetComponent<UIButton>();
    }

    void OnEnable()
    {
        button.isEnabled = GarageBase.Instance.canPaintVehicle;
    }

    void OnClick()
    {
        // Checked again on click, because the enabled state is only set in OnEnable.
        if (!GarageBase.Instance.canPaintVehicle)//savetdeki bir bug'tan oturu ekledim sadiece
        {
            button.isEnabled = false;
            return;
        }
        GarageUIManager.Instance.Paint(true);
    }

}
