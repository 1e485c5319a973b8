/*
 * Converts race replays between a live form and a saved form. ReplayData holds the player's
 * ReplayObject and an AI list, and toSavedReplayObject turns only the player into a
 * SavedReplayObject by converting each Snapshot to a SavedSnapshot. SavedReplayObject parses one
 * back from a decoded JSON dictionary and rebuilds a ReplayData whose AI list is empty. Rotation
 * stores the four float components of a rotation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

[System.Serializable]
public class ReplayData
{
	public ReplayObject player;
	public List<ReplayObject> ais = new List<ReplayObject>();
	
	
	public ReplayData()
	{
		
	}
	
	/// <summary>
	/// Gives the same result as SavedReplayObject.toReplayData. The saved form carries only the
	/// player, so the AI list always starts empty.
	/// </summary>
	public static ReplayData FromSavedReplayObject(SavedReplayObject obj)
	{
		ReplayData d = new ReplayData();
		d.player = ReplayObject.FromSavedReplayObject(obj);
		d.ais = new List<ReplayObject>();
		return d;		
	}
	
	/// <summary>
	/// Returns null when there is no player or no snapshots, so ChallengeData.SetReplayData can end
	/// up storing null. Snapshots whose conversion returns null are skipped, and the times list is
	/// shared by reference rather than copied.
	/// </summary>
	public SavedReplayObject toSavedReplayObject()
	{			
		ReplayObject player = this.player;
		if(player != null && player.snapshots != null && player.snapshots.Count > 0)
		{
			SavedReplayObject obj = new SavedReplayObject();
			obj.snapshots = new List<SavedSnapshot>();
			
			foreach(Snapshot snapshot in player.snapshots)
			{
				SavedSnapshot savedSnapshot = SavedSnapshot.FromSnapshot(snapshot);
				if(savedSnapshot != null) obj.snapshots.Add(savedSnapshot);					
			}
			
			obj.times = player.times;			
			obj.racerType = player.racerType;
			obj.vehicleId = player.vehicleId;
			obj.vehicleStyle = player.vehicleStyle;
			obj.vehicleStyleInd = player.vehicleStyleInd;
						
			return obj;
		}
		
		return null;     
	}
}

[System.Serializable]
public class ReplayObject 
{ 
	public RacerType racerType;
	public string vehicleId;
	public VehiclePaintStyle vehicleStyle;
	public int vehicleStyleInd;
	public List<Snapshot> snapshots = new List<Snapshot>();
	public List<float> times = new List<float>();
	
	public ReplayObject()
	{ 
		
	}
	
	public ReplayObject(List<Snapshot> _snapshots, List<float> _times, string _vehicleId, VehiclePaintStyle _vehicleStyle, int _vehicleStyleInd, RacerType _racerType)
	{
		this.snapshots = _snapshots;
		this.times = _times;
		this.racerType = _racerType;
		this.vehicleId = _vehicleId;
		this.vehicleStyle = _vehicleStyle;
		this.vehicleStyleInd = _vehicleStyleInd;
	}
	
	/// <summary>
	/// Never returns null: missing or empty input yields a fresh object with empty lists and
	/// default metadata. A saved replay with zero snapshots therefore also loses its vehicle id and
	/// style. Snapshots that convert to null are skipped.
	/// </summary>
	public static ReplayObject FromSavedReplayObject(SavedReplayObject obj)
	{
		ReplayObject replayObj = new ReplayObject(); 

		if(obj == null || obj.snapshots == null || obj.snapshots.Count == 0)
			return replayObj;
		
		replayObj.snapshots = new List<Snapshot>();

		foreach(SavedSnapshot savedSnapshot in obj.snapshots)
		{
			Snapshot snapshot = Snapshot.FromSavedSnapshot(savedSnapshot);			
			if(snapshot != null) replayObj.snapshots.Add(snapshot);				
		}		

		replayObj.times = obj.times;
		replayObj.racerType = obj.racerType;
		replayObj.vehicleId = obj.vehicleId;
		replayObj.vehicleStyle = obj.vehicleStyle;
		replayObj.vehicleStyleInd = obj.vehicleStyleInd;
 
		return replayObj;
	}
}

[System.Serializable]
public class Rotation
{
	public float x;
	public float y;
	public float z;
	public float w;
	
	public Rotation(float _x,float _y,float _z, float _w)
	{	
		this.x = _x;
		this.y = _y;
		this.z = _z;
		this.w = _w;
	} 

	public Rotation(){}
}

[System.Serializable]
public class SavedReplayObject
{
	public RacerType racerType;
	public string vehicleId;
	public VehiclePaintStyle vehicleStyle;
	public int vehicleStyleInd;
	public List<SavedSnapshot> snapshots = new List<SavedSnapshot>();
	public List<float> times = new List<float>();
	
	public SavedReplayObject()
	{
		
	}
	
	public SavedReplayObject(List<SavedSnapshot> _snapshots, List<float> _times, string _vehicleId, VehiclePaintStyle _vehicleStyle, int _vehicleStyleInd, RacerType _racerType)
	{
		this.snapshots = _snapshots;
		this.times = _times;
		this.racerType = _racerType;
		this.vehicleId = _vehicleId;
		this.vehicleStyle = _vehicleStyle;
		this.vehicleStyleInd = _vehicleStyleInd;
	}
	
	/// <summary>
	/// obj must be a Dictionary&lt;string, object&gt;. Each element of the snapshots array is
	/// parsed with SavedSnapshot.Parse and appended to the list made by the field initializer. The
	/// enum fields arrive as integers and are cast back.
	/// </summary>
	public SavedReplayObject(object obj)
	{
		var d = obj as Dictionary<string, object>;
		
		object t;
		
		if(d.TryGetValue("snapshots", out t))
		{
			List<object> savedSnapshots = Json.decodeObject<List<object>>(t);
			foreach(object savedSnapshot in savedSnapshots)			
				this.snapshots.Add( SavedSnapshot.Parse(savedSnapshot));
		}
		
		if(d.TryGetValue("times", out t))
			this.times = Json.decodeObject<List<float>>(t);		
		
		if(d.TryGetValue("racerType", out t))
			this.racerType = (RacerType)Custom.ToInt32(t);
		
		if(d.TryGetValue("vehicleId", out t))
			this.vehicleId = (string)t;
		
		if(d.TryGetValue("vehicleStyle", out t))
			this.vehicleStyle = (VehiclePaintStyle)Custom.ToInt32(t);
		
		if(d.TryGetValue("vehicleStyleInd", out t))
			this.vehicleStyleInd = Custom.ToInt32(t);
		
	}
	
	public static SavedReplayObject Parse(object obj)
	{
		return new SavedReplayObject(obj);
	}
	
	public ReplayData toReplayData()
	{
		ReplayData replayData = new ReplayData();
		replayData.player = ReplayObject.FromSavedReplayObject(this);
		replayData.ais = new List<ReplayObject>();
		return replayData;
	}
}
