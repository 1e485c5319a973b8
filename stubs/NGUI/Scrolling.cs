// Stand-in for NGUI (the UI plug-in): grids and scroll views; not NGUI's own code. Written from the game's calls.
// A scroll view moves by its transform's local position; its view centre is its parent's origin.
using UnityEngine;

/// <summary>Lays out its active children in cells, in child order.</summary>
public class UIGrid : UIWidgetContainer
{
	/// <summary>Cells per line before a new line starts; 0 keeps everything on one line.</summary>
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Set to have the grid laid out again on its next update.</summary>
	public bool repositionNow;

	private void Start()
	{
		Reposition();
	}

	private void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>Cells go right along x and lines go down y.</summary>
	public void Reposition()
	{
		Transform t = transform;
		int index = 0;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			int along = maxPerLine > 0 ? index % maxPerLine : index;
			int line = maxPerLine > 0 ? index / maxPerLine : 0;
			float z = child.localPosition.z;
			child.localPosition = new Vector3(cellWidth * along, -cellHeight * line, z);
			index++;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public Movement movement = Movement.Horizontal;

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
	}

	/// <summary>Moves the view by the current touch's delta on the axes it can move on, while it is enabled and active.</summary>
	public void Drag()
	{
		if (!NGUITools.GetActive(this))
		{
			return;
		}
		Vector2 delta = UICamera.currentTouch.delta;
		Vector3 pos = transform.localPosition;
		if (canMoveHorizontally)
		{
			pos.x += delta.x;
		}
		if (canMoveVertically)
		{
			pos.y += delta.y;
		}
		transform.localPosition = pos;
	}
}

/// <summary>Passes drags on its object to a scroll view (by default the one above it).</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	private void OnDrag(Vector2 delta)
	{
		if (scrollView == null)
		{
			scrollView = GetComponentInParent<UIScrollView>();
		}
		if (scrollView != null && NGUITools.GetActive(this))
		{
			scrollView.Drag();
		}
	}
}

/// <summary>Moves a panel to a position; the spring settles at once here, whatever its strength.</summary>
public class SpringPanel : MonoBehaviour
{
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = NGUITools.AddMissingComponent<SpringPanel>(go);
		go.transform.localPosition = pos;
		sp.enabled = false;
		return sp;
	}
}

/// <summary>Centres the scroll view above it on a child and tells onCenter which one.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	[SerializeField]
	private float springStrength = 8f;

	public OnCenterCallback onCenter;

	public void CenterOn(Transform target)
	{
		UIScrollView sv = GetComponentInParent<UIScrollView>();
		if (sv != null && target != null)
		{
			Transform panel = sv.transform;
			Vector3 pos = -panel.InverseTransformPoint(target.position);
			if (!sv.canMoveHorizontally)
			{
				pos.x = panel.localPosition.x;
			}
			if (!sv.canMoveVertically)
			{
				pos.y = panel.localPosition.y;
			}
			pos.z = panel.localPosition.z;
			SpringPanel.Begin(sv.gameObject, pos, springStrength);
		}
		if (onCenter != null)
		{
			onCenter(target != null ? target.gameObject : null);
		}
	}
}
