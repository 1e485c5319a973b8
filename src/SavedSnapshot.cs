using System;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// The JSON form of a Snapshot, as SavedReplayObject stores and sends it.
/// </summary>
[Serializable]
public class SavedSnapshot
{
	public Position position;
	public Rotation rotation;

	public SavedSnapshot()
	{
	}

	public SavedSnapshot(Position _position, Rotation _rotation)
	{
		position = _position;
		rotation = _rotation;
	}

	/// <summary>
	/// Reads the decoded JSON dictionary; a missing key leaves that part null.
	/// </summary>
	public SavedSnapshot(object obj)
	{
		var d = obj as Dictionary<string, object>;

		object t;

		if (d == null)
			return;

		if (d.TryGetValue("position", out t) && t != null)
			this.position = Json.decodeObject<Position>(t);

		if (d.TryGetValue("rotation", out t) && t != null)
			this.rotation = Json.decodeObject<Rotation>(t);
	}

	public static SavedSnapshot Parse(object obj)
	{
		return new SavedSnapshot(obj);
	}

	/// <summary>
	/// Returns null for a missing snapshot.
	/// </summary>
	public static SavedSnapshot FromSnapshot(Snapshot _snapshot)
	{
		if (_snapshot == null)
			return null;

		return new SavedSnapshot(new Position(_snapshot.position.x, _snapshot.position.y, _snapshot.position.z),
			new Rotation(_snapshot.rotation.x, _snapshot.rotation.y, _snapshot.rotation.z, _snapshot.rotation.w));
	}
}
