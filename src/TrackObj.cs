/*
 * An asset that holds one Track and builds its lookups from the timers list.
 */
using UnityEngine;
using System;

[Serializable]
public class TrackObj : ScriptableObject
{
	[HideInInspector][SerializeField] private UIAtlas mAtlas;
	[HideInInspector][SerializeField] private string mSpriteName;
	public Track m_track = new Track();

	public void Init(){
		// Each timer's val feeds both dictionaries, once as is and once truncated to int (3.7
		// gives 3); the first entry for each level wins.
		foreach (TrackValue tVal in m_track.timers) {
			if(!m_track.timersByVehicleLevel.ContainsKey(tVal.vehicleLevel))
				m_track.timersByVehicleLevel.Add (tVal.vehicleLevel, tVal.val);
			if(!m_track.aiCountByVehicleLevel.ContainsKey(tVal.vehicleLevel))
				m_track.aiCountByVehicleLevel.Add (tVal.vehicleLevel, (int)tVal.val);
		}
	}
}
