/*
 * Springs the parent UIPanel so that its local y matches toPos while hovered, and back to the
 * position recorded in Awake when the pointer leaves.
 */
using UnityEngine;

public class ScrollOnHover : MonoBehaviour
{
    [SerializeField]
    private UIPanel panel;
    private Transform panelTrans;

    [SerializeField]
    private Transform toPos;
    private Vector3 orgPos;

    void Awake()
    {
        // Replaces any panel assigned in the inspector with the nearest parent panel; the next
        // line throws if there is none.
        this.panel = GetComponentInParent<UIPanel>();
        this.panelTrans = this.panel.transform;
        this.orgPos = this.panelTrans.localPosition;
    }

    void OnHover(bool isHovered)
    {
        if (isHovered)
        {
            // Keeps the panel's current x, takes y from toPos and sets z to 0; 8 is the spring
            // strength passed to SpringPanel.
            var newPos = new Vector3(this.panelTrans.localPosition.x, this.toPos.localPosition.y, 0f);
            SpringPanel.Begin(this.panel.gameObject, newPos , 8);
        } else
        {
            SpringPanel.Begin(this.panel.gameObject, this.orgPos, 8);
        }
    }
}
