/*
 * Menu button that disables itself on click and plays a press scale when it has a MenuNode. It
 * then passes its window and node to MenuManager.OnMenuButtonClicked and re-enables after a
 * further delay. A window with neither a menuTree nor objsToActive opens nothing; the button just
 * re-enables after the delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class MenuButton : MonoBehaviour, IMenuButton
{
	public WindowUI windowUI;
	[HideInInspector]
	public MenuNode node;
	private UIButton nguiButton;
	[HideInInspector]
	public MenuWindow window = new MenuWindow();

	public virtual void Awake()
	{
		// A WindowUI reference overrides the default window; SetProperties can later replace both
		// window and node.
		if (windowUI != null)
		{
			window = windowUI.window;
		}

		nguiButton = GetComponent<UIButton>();
		if (nguiButton == null)
			nguiButton = GetComponentInChildren<UIButton>();

		// The node is searched on this object first, then its children, then its parents.
		node = GetComponent<MenuNode>();
		if (node == null)
			node = GetComponentInChildren<MenuNode>();
		if (node == null)
			node = GetComponentInParent<MenuNode>();
	}

	public virtual void OnEnable()
	{
		SetInteractible(true);
	}

	public virtual void OnClick()
	{
		StartCoroutine(Clicked());
	}

	protected void SetInteractible(bool interactible)
	{
		nguiButton.isEnabled = interactible;
	}

	protected IEnumerator Clicked()
	{
		SetInteractible(false);

		if (node != null)
		{
			TweenScale.Begin(gameObject, 0.2f, new Vector3(0.95f,0.95f,0.95f));
			yield return Yielders.Get(0.3f);
		}

		if (window.menuTree == null && window.objsToActive == null)
		{
			yield return Yielders.Get(1f);
			SetInteractible(true);
			yield break;
		}

		MenuManager.Instance.OnMenuButtonClicked(window, node);
		yield return Yielders.Get(1f);

		SetInteractible(true);
	}

	public void SetProperties(MenuWindow _window, MenuNode _node)
	{
		window = _window;
		node = _node;
	}
}
