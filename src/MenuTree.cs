/*
 * Opens and closes a menu window with a panel fade and a whole-window scale, then pops in its
 * visible MenuNode children one after another. It registers itself as window.menuTree on enable,
 * in the editor and on each Open. An animated Open makes the panel transparent at scale 0.5 or
 * 1.7, waits 0.2 real seconds, and collects the nodes the UIPanel can see. It then gives those
 * nodes their starting scales and tweens the window to full alpha and scale 1. The opening waits
 * use real time and its tweens ignore time scale. An animated Close fades and scales the window
 * out and deactivates it one second later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MenuTree : WindowUI
{
	[SerializeField] bool shouldAnimate = true;
	private Vector3 min = new Vector3(0.5f, 0.5f, 0.5f);
	private Vector3 max = new Vector3(1.7f, 1.7f, 1.7f);
	
	/// <summary>
	/// True when opening grows the window from 0.5 toward 1; false when it shrinks from 1.7.
	/// </summary>
	private bool buyult;
	private MenuNode[] objs;
	private UIPanel panel;
	private Transform _transform;
	private bool closing;
	/// <summary>
	/// Nodes that were visible at the last open; a clicked node is moved to the front so it
	/// animates first.
	/// </summary>
	List<MenuNode> effectObjs = new List<MenuNode>();

	void OnEnable()
	{
		window.menuTree = this;
	}
	
	
	void OnValidate()
	{
		window.menuTree = this;
	}

	/// <summary>
	/// With kucult false the window starts small at 0.5, and with kucult true it starts large at
	/// 1.7; both then tween to 1. Without animation the window is only activated. CancelInvoke
	/// stops a Deactivate still pending from a recent Close, which would otherwise hide the window
	/// that is just opening.
	/// </summary>
	public void Open(bool kucult, MenuNode _node = null)
	{
		window.menuTree = this;
		ClearNodes();

		if (_transform == null)
		{
			_transform = transform;
		}
		if (shouldAnimate)
		{
			if (panel == null)
			{
				panel = GetComponent<UIPanel>();
			}
			panel.alpha = 0;

			CancelInvoke("Deactivate");
			buyult = !kucult;
			if (buyult)
			{
				_transform.localScale = min;
			}
			else
			{
				_transform.localScale = max;
			}
		}
		gameObject.SetActive(true);

		if (shouldAnimate)
		{
			StartCoroutine(OpenPanel(_node, kucult));
		}
	}

	IEnumerator OpenPanel(MenuNode _node, bool kucult)
	{
		yield return StartCoroutine(Yielders.WaitForRealSeconds(0.2f));
		
		DetectVisible();
		PrepareNodes(buyult, _node);
	
		UITweener alphaAnim = TweenAlpha.Begin(gameObject, 0.4f, 1f);
		alphaAnim.ignoreTimeScale = true;
		UITweener scaleAnim = TweenScale.Begin(gameObject, 0.2f, Vector3.one);
		scaleAnim.ignoreTimeScale = true;
		
		StartCoroutine(OpenAnimate(_node));
	}
	
	/// <summary>
	/// Every child node, inactive ones included, is reset to scale 1. Then only the visible nodes
	/// get the starting scale chosen by buyult.
	/// </summary>
	void PrepareNodes(bool buyult, MenuNode _node)
	{
		if (_node != null && effectObjs.Contains(_node))
		{
			effectObjs.Remove(_node);
			effectObjs.Insert(0, _node);
		}
		
		objs = GetComponentsInChildren<MenuNode>(true);
		for (int i = 0; i < objs.Length; i++)
		{
			objs[i].Prepare();
		}
		
		for (int i = 0; i < effectObjs.Count; i++)
		{
			effectObjs[i].Prepare(buyult);
		}

	}
	
	/// <summary>
	/// Plays each node's open tween in effectObjs order, 0.09 real seconds apart, with an extra
	/// 0.05 seconds after the clicked node.
	/// </summary>
	IEnumerator OpenAnimate(MenuNode _clickedNode)
	{
		yield return StartCoroutine(Yielders.WaitForRealSeconds(0.03f));

		for (int i = 0; i < effectObjs.Count; i++)
		{
			effectObjs[i].PlayOpen();
			if (effectObjs[i] == _clickedNode)
			{
				if (i == 0)
					yield return StartCoroutine(Yielders.WaitForRealSeconds(0.05f));
				else
					yield return StartCoroutine(Yielders.WaitForRealSeconds(0.05f));
			}
			yield return StartCoroutine(Yielders.WaitForRealSeconds(0.09f));
		}
	}
	
	/// <summary>
	/// Without animation, the window deactivates at once. With animation, the clicked node moves to
	/// the front of effectObjs first.
	/// </summary>
	public void Close(bool kucult, MenuNode _node = null)
	{
		if (!shouldAnimate)
		{
			Deactivate();
			return;
		}
		if (_node != null && effectObjs.Contains(_node))
		{
			effectObjs.Remove(_node);
			effectObjs.Insert(0, _node);
		}
		StartCoroutine(CloseAnimate(kucult, _node));
	}

	private void Deactivate()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// With kucult true the window shrinks toward 0.5, and otherwise it grows toward 1.7, while
	/// fading out over 0.3 seconds. Deactivate follows one second later in scaled time.
	/// </summary>
	IEnumerator CloseAnimate(bool kucult, MenuNode _clickedNode)
	{
		Vector3 scale;
		
		if (kucult)
		{
			scale = min;
		}
		else
		{
			scale = max;
		}
		
		TweenAlpha.Begin(gameObject, 0.3f, 0);
		TweenScale.Begin(gameObject, 0.3f, scale);

		yield return null;
		Invoke("Deactivate", 1f);
	}
	
	/// <summary>
	/// Only active children are checked, and each is kept in or dropped from effectObjs by whether
	/// the panel sees its widget. This needs panel, which is assigned only on the animated Open
	/// path that calls it.
	/// </summary>
	void DetectVisible()
	{
		objs = GetComponentsInChildren<MenuNode>();
		for (int i = 0; i < objs.Length; i++)
		{
			bool visible = panel.IsVisible(objs[i].widget);
			if (visible)
			{
				AddEffectObj(objs[i]);
			}
			else
			{
				RemoveEffectObj(objs[i]);
			}
		}
	}
	
	void AddEffectObj(MenuNode _obj)
	{
		if (!effectObjs.Contains(_obj))
		{
			effectObjs.Add(_obj);
		}
	}
	
	void RemoveEffectObj(MenuNode _obj)
	{
		if (effectObjs.Contains(_obj))
		{
			effectObjs.Remove(_obj);
		}
	}

	void ClearNodes()
	{
		// A new list is assigned, so each Open starts with no remembered nodes.
		effectObjs = new List<MenuNode>();
	}
}
