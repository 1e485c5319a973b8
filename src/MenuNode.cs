/*
 * A menu entry that MenuTree scales during its animations. Prepare sets the starting scale,
 * PlayOpen tweens it to 1 over 0.3 seconds, and PlayClose tweens it to 0.7 or 1.22.
 */
using UnityEngine;

public class MenuNode : MonoBehaviour
{
	[HideInInspector] public UIWidget widget;
	private GameObject _gameObject;
	private Transform _transform;
	private Vector3 openedScale = new Vector3(1f, 1f, 1f);
	private Vector3 normalize = new Vector3(0.7f, 0.7f, 0.7f);
	private Vector3 normalizex2 = new Vector3(1.22f, 1.22f, 1.22f);
	
	void Awake()
	{
		widget = GetComponent<UIWidget>();
		_gameObject = gameObject;
		_transform = transform;
	}
	
	public void PlayOpen()
	{
		TweenScale.Begin(gameObject, 0.3f, openedScale);
	}
	
	public void PlayClose(bool removeFromHistory)
	{
		Vector3 v = new Vector3(0.9f, 0.9f, 0.9f);
		if (removeFromHistory)
		{
			v = normalize;
		}
		else
		{
			v = normalizex2;
		}
		
		TweenScale.Begin(gameObject, 0.3f, v);
	}
	
	/// <summary>
	/// With enlarge true, the node starts at 0.7 so that opening grows it. With false, it starts at
	/// 1.22 so that opening shrinks it to 1.
	/// </summary>
	public void Prepare(bool enlarge)
	{
		if(enlarge)
			transform.localScale = normalize;
		else
			transform.localScale = normalizex2;
	}

	public void Prepare()
	{
		transform.localScale = Vector3.one;
	}
}
