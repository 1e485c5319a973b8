/*
 * Each frame snaps to the target's X and Y position and its rotation, keeping its own Z.
 */
using UnityEngine;

public class SmoothFollowTarget : MonoBehaviour
{
#pragma warning disable
	[SerializeField]
	private Transform target;
	[SerializeField]
	private float speed;

	private void Update()
	{
		if (target == null)
			return;
		Vector3 _pos = transform.position;
		transform.position = new Vector3(target.position.x, target.position.y, _pos.z);
		transform.rotation = target.rotation;
	}
}
