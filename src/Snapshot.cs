using System;
using UnityEngine;

/// <summary>
/// One recorded frame of a car in a replay or intro drive: where it was and how it was turned.
/// </summary>
[Serializable]
public class Snapshot
{
	public Vector3 position;
	public Quaternion rotation;

	public Snapshot()
	{
	}

	public Snapshot(Vector3 _position, Quaternion _rotation)
	{
		position = _position;
		rotation = _rotation;
	}

	/// <summary>
	/// Returns null when the saved frame or its position or rotation is missing.
	/// </summary>
	public static Snapshot FromSavedSnapshot(SavedSnapshot _saved)
	{
		if (_saved == null || _saved.position == null || _saved.rotation == null)
			return null;

		return new Snapshot(new Vector3(_saved.position.x, _saved.position.y, _saved.position.z),
			new Quaternion(_saved.rotation.x, _saved.rotation.y, _saved.rotation.z, _saved.rotation.w));
	}
}
