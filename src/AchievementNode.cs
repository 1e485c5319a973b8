/*
 * Fills one achievement row each time it is enabled, using the object held by the nearest parent
 * CreatedListNode. Completed achievements get full alpha, the completed icon and the achieved
 * description. Others are dimmed to deactiveAlpha and get the locked icon and the unachieved text.
 * Both icons are optional.
 */
using UnityEngine;

public class AchievementNode : MonoBehaviour
{
	[SerializeField] UISprite icon;
	[SerializeField] UILabel title;
	[SerializeField] UILabel description;
	[SerializeField] GameObject lockedIcon;
	[SerializeField] GameObject completedIcon;
	private UIWidget m_self;
	private float deactiveAlpha = 0.5f;
	UIWidget self
	{
		get
		{
			if (m_self == null)
			{
				m_self = GetComponent<UIWidget>();
			}
			return m_self;
		}
	}
	void OnEnable()
	{
		CreatedListNode clNode = GetComponentInParent<CreatedListNode>();
        Achievement a = (Achievement)clNode.GetObject();
		// A null entry hides this row and then repositions the parent list without it.
		if (a == null)
		{
			gameObject.SetActive(false);
			clNode.GetParent().Reposition();
			return;
		}
		title.text = a.title;
		self.alpha = a.completed ? 1 : deactiveAlpha;
		if(lockedIcon != null)
			lockedIcon.SetActive(!a.completed);
		if(completedIcon != null)
			completedIcon.SetActive(a.completed);
		if (a.completed)
		{
			description.text = a.description;
		}
		else
		{
			description.text = a.unachievedDescription;
		}
		icon.atlas = a.atlas;
		icon.spriteName = a.spritename;
	}

}
