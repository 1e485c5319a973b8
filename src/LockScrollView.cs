/*
 * Drag handler that finds its scroll view on an ancestor UIParentScrollView. During a drag, it
 * switches that view off while the drag runs mostly across the view's movement axis, and back on
 * while it runs along it.
 */
using UnityEngine;

public class LockScrollView : UIDragScrollView
{
    [SerializeField]
    private bool getParentScrollView = true;

    private void OnEnable()
    {
        FindScrollView();
    }

    private void OnDrag(Vector2 delta)
    {
		if (scrollView == null)
		{
			FindScrollView();
		}

        if(scrollView == null)
			return;
		
        // Example: a horizontal view dragged by (2, 10) is disabled because 2 < 10, and a later
        // drag of (10, 2) enables it again. Equal components keep it enabled.
        if (scrollView.movement == UIScrollView.Movement.Horizontal && NGUITools.GetActive(this)) //scroll horizontal
        {
            if(Mathf.Abs(delta.x) < Mathf.Abs(delta.y)) //vertical scrolling
                scrollView.enabled = false;
            else 
                scrollView.enabled = true;
        }
        
		if (scrollView.movement == UIScrollView.Movement.Vertical && NGUITools.GetActive(this)) //scroll vertical
        {
            if(Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) //horizontal scrolling
                scrollView.enabled = false;
            else 
                scrollView.enabled = true;
        }
    }

    private void FindScrollView()
    {
        // With getParentScrollView off, the scroll view already held by the base class is left as
        // it is.
        if (getParentScrollView)
        {
            UIParentScrollView sw = GetComponentInParent<UIParentScrollView>();
            if (sw)
                scrollView = sw.GetComponent<UIScrollView>();
        }
    }
}
