/*
 * Keeps the mission type assets. Init drops null or destroyed entries, then copies the rest into
 * an array and into a dictionary keyed by MissionType.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MissionTypeDB : ScriptableObject 
{

	[Serializable]
	public class AllMissionTypes
	{
		public List<MissionTypeObj> missionTypes = new List<MissionTypeObj>();
	}

	public AllMissionTypes allMissionTypes = new AllMissionTypes();

	[NonSerialized] public MissionTypeObj[] missionTypes = new MissionTypeObj[0];
	[NonSerialized] public Dictionary<MissionType,MissionTypeObj> missionTypesByName  = new Dictionary<MissionType,MissionTypeObj>();

	public void Init(){
		RemoveNullObjects ();
		missionTypes = new MissionTypeObj[allMissionTypes.missionTypes.Count];
		int i = 0;
		foreach (MissionTypeObj mType in allMissionTypes.missionTypes) {
			missionTypes [i] = mType;
			i++;
			// Every asset goes into the array, but a repeated type keeps only the first asset in
			// the dictionary. The dictionary is never cleared, so a second Init keeps its earlier
			// entries.
			if(!missionTypesByName.ContainsKey(mType.type))
				missionTypesByName.Add (mType.type, mType);
		}
	}

	public int MissionTypeCount{
		get{ return missionTypes.Length; }
	}

	private void RemoveNullObjects()
	{
		List<MissionTypeObj> missionTypesTemp = new List<MissionTypeObj>(); 
		foreach (MissionTypeObj mType in allMissionTypes.missionTypes) {
			// Unity's bool conversion is false both for null and for destroyed objects.
			if (mType)
				missionTypesTemp.Add (mType);
		}
		allMissionTypes.missionTypes = new List<MissionTypeObj>(missionTypesTemp);
		SaveAsset ();
	}

	private void SaveAsset()
	{
	}
}
