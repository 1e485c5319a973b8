/*
 * On each enable, shows the unlock button for unowned cars, and the select-and-go button only for
 * owned cars in a mode's garage.
 */
using UnityEngine;

public class GarageSelectActionButton : MonoBehaviour 
{
    [SerializeField]
    GameObject unlockButton;

    [SerializeField]
    GameObject selectAndGoButton;

    void OnEnable()
    {
        unlockButton.SetActive(!GarageBase.Instance.isOwned);
        selectAndGoButton.SetActive(GarageBase.Instance.canSelectAndGo);
    }
}
