/*
 * Drops null track assets, initializes each remaining one, and exposes their Track data as an
 * array and as a dictionary keyed by scene name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TrackDB : ScriptableObject 
{

	[Serializable]
	public class AllTracks
	{
		public List<TrackObj> tracks = new List<TrackObj>();
	}

	public AllTracks allTracks = new AllTracks();

	[NonSerialized] public Track[] tracks = new Track[0];
	[NonSerialized] public Dictionary<string , Track> tracksByName  = new Dictionary<string, Track>();

	public void Init(){
		RemoveNullObjects ();
		tracks = new Track[allTracks.tracks.Count];
		int i = 0;
		foreach (TrackObj trck in allTracks.tracks) {
			// TrackObj.Init fills the per-vehicle-level lookups before the Track is shared.
			trck.Init ();
			tracks [i++] = trck.m_track;
			// A repeated scene name keeps the first Track, and the dictionary persists across Init
			// calls.
			if(!tracksByName.ContainsKey(trck.m_track.sceneName))
				tracksByName.Add (trck.m_track.sceneName, trck.m_track);
		}
	}

	public int TrackCount{
		get{ return tracks.Length; }
	}

	private void RemoveNullObjects()
	{
		List<TrackObj> tracksTemp = new List<TrackObj>(); 
		foreach (TrackObj track in allTracks.tracks) {
			if (track)
				tracksTemp.Add (track);
		}
		allTracks.tracks = new List<TrackObj>(tracksTemp);
		SaveAsset ();
	}

	private void SaveAsset()
	{
	}
}
