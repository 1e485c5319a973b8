/*
 * Finds the VehicleAIControl on this object or a parent once in Awake. Both visibility callbacks
 * return early when no such controller was found.
 */
using UnityEngine;

public class CheckAIVisibility : MonoBehaviour 
{
    VehicleAIControl controller;

    void Awake()
    {
        controller = GetComponentInParent<VehicleAIControl>();
    }

    void OnBecameVisible()
    {
        if (controller == null)
        {
            return;
        }
    }

    void OnBecameInvisible()
    {
        if (controller == null)
        {
            return;
        }
    }
}
