/*
 * Moves the garage to the next or previous car, as set by the serialized action; both directions
 * wrap around.
 */
using UnityEngine;

public class GaragePrevNextButton : MonoBehaviour
{

    enum GarageButtonAction
    {
        Prev,
        Next
    }

    [SerializeField]
    GarageButtonAction action;

	void OnClick()
    {
        if (action == GarageButtonAction.Next)
        {
            GarageBase.Instance.NextVehicle();
        }
        else if (action == GarageButtonAction.Prev)
        {
            GarageBase.Instance.PrevVehicle();
        }
    }
}
