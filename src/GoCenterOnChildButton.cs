/*
 * Brings window into view in a scroll view when clicked. It uses UICenterOnChild when one is
 * assigned, and otherwise springs the clipped scroll panel toward window. While enabled, it
 * listens to the centering component's onCenter events to tint itself. It takes the button's
 * disabled colour while window is centred, and restores white and the original hover colour when
 * anything else is centred.
 */
using UnityEngine;

public class GoCenterOnChildButton : MonoBehaviour
{
    [SerializeField]
    private Transform window;
    [SerializeField]
    private UICenterOnChild center;
    [SerializeField]
    private UIPanel scrollViewPanel;

    private UIButton button;
    private Color normalColor;
    private Color hoverColor;

    private void Awake()
    {
        button = GetComponent<UIButton>();
        normalColor = Color.white;
        // The hover colour set on the button is kept, so Selected can restore it after the default
        // colour has been swapped.
        hoverColor = button.hover;
    }

    private void OnEnable()
    {
		if (center != null)
			center.onCenter += OnCenter;
    }

	private void OnDisable()
	{
		if (center != null)
			center.onCenter -= OnCenter;
	}

	private void OnCenter(GameObject go)
	{
		Selected(go != window.gameObject);
	}

    private void OnClick()
    {
        CenterOn(window);
    }

    private void CenterOn(Transform target)
    {
		if (center != null)
		{
			// A disabled centering component makes the click do nothing; the panel fallback is
			// used only when no centering component is assigned.
			if (center.enabled)
			{
				center.CenterOn(window);
			}
		}
		else if (scrollViewPanel != null && scrollViewPanel.clipping != UIDrawCall.Clipping.None)
		{
			UIScrollView sv = scrollViewPanel.GetComponent<UIScrollView>();
			// The panel's target is the negated position of window in the panel's local space. Any
			// axis the scroll view cannot move keeps the panel's current value.
			Vector3 pos = -scrollViewPanel.cachedTransform.InverseTransformPoint(window.position);

            if (!sv.canMoveHorizontally)
                pos.x = scrollViewPanel.cachedTransform.localPosition.x;

            if (!sv.canMoveVertically)
                pos.y = scrollViewPanel.cachedTransform.localPosition.y;

            SpringPanel.Begin(scrollViewPanel.cachedGameObject, pos, 6f);
		}
    }

    private void Selected(bool isSelected)
    {
		if (isSelected)
        {
            button.defaultColor = normalColor;
            button.hover = hoverColor;
            button.ResetDefaultColor();
        }
        else
        {
			button.defaultColor = button.disabledColor;
		}
    }
}
