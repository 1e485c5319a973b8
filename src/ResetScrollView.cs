using UnityEngine;

/// <summary>
/// Sits on a scroll view's panel and brings it back to the position it was laid out with, so a
/// list rebuilt below it is shown from its first row.
/// </summary>
public class ResetScrollView : MonoBehaviour
{
	/// <summary>
	/// Spring strength of the move back; high enough to arrive within a few frames.
	/// </summary>
	[SerializeField]
	private float strength = 13f;

	private Vector3 startPos;
	private bool startSet;

	void Awake()
	{
		StoreStart();
	}

	/// <summary>
	/// Springs the panel back to its start position (the spring also moves the panel's clipping
	/// with it, so the contents stay in place inside the view).
	/// </summary>
	public void Reset()
	{
		StoreStart();
		SpringPanel.Begin(gameObject, startPos, strength);
	}

	private void StoreStart()
	{
		if (startSet)
		{
			return;
		}
		startPos = transform.localPosition;
		startSet = true;
	}
}
