/*
 * Passes a drag to the scroll view only when it is mostly horizontal; for example, delta (5,2)
 * scrolls and (2,5) does not.
 */
using UnityEngine;

public class ScrollDecider : MonoBehaviour
{
    UIScrollView scrollView;
    void Awake()
    {
        scrollView = GetComponent<UIScrollView>();
    }

    void OnDrag(Vector2 delta)
    {
        Debug.Log(delta);
        if (scrollView && NGUITools.GetActive(this) && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
        {
            scrollView.Drag();
        }
    }
}
