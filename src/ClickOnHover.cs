/*
 * Turns hovering into a click by re-sending OnClick to this object through UICamera.
 */
using UnityEngine;

public class ClickOnHover : MonoBehaviour
{
    void OnHover(bool isHovered)
    {
        if (isHovered)
        {
            UICamera.Notify(this.gameObject, "OnClick", null);
        }
    }
}
