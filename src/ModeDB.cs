/*
 * Drops null mode assets, then rebuilds modes from the ModeCore of the active entries only, so
 * ModeCount counts only active modes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ModeDB : ScriptableObject 
{

	[Serializable]
	public class AllModes
	{
		public List<ModeObj> modes = new List<ModeObj>();
	}

	public AllModes allModes = new AllModes();

	public List<ModeCore> modes = new List<ModeCore>();

	public void Init(){
		RemoveNullObjects ();

		// The list is rebuilt on each Init, so repeated calls don't add duplicates.
		modes = new List<ModeCore>();
        foreach (ModeObj o in allModes.modes)
        {
            if(o.modeCore.active)
			    modes.Add (o.modeCore);
		}
	}

	public int ModeCount{
		get{ return modes.Count; }
	}
	private void RemoveNullObjects()
	{
		List<ModeObj> modesTemp = new List<ModeObj>(); 
		foreach (ModeObj mod in allModes.modes) {
			// Unity's bool test drops both null and destroyed entries.
			if (mod)
				modesTemp.Add (mod);
		}
		allModes.modes = new List<ModeObj>(modesTemp);
		SaveAsset ();
	}

	private void SaveAsset()
	{
	}
}
