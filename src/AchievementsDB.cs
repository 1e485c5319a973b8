/*
 * Resets every achievement and condition to not completed, then indexes the achievements by id for
 * lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsDB : ScriptableObject
{
	public List<Achievement> achievements = new List<Achievement>();
	public Dictionary<string, Achievement> achievementById = new Dictionary<string, Achievement>();

	public void Init(){
		foreach (Achievement achvm in achievements) {
            achvm.completed = false;
            foreach (AchieveCondition con in achvm.conditions)
            {
                con.completed = false;
            }
			// The id is copied from androidId, so achievementById is keyed by that value; a
			// repeated id keeps the first achievement in the dictionary, and later ones stay only
			// in the list.
			achvm.achievementId = achvm.androidId;
			if(!achievementById.ContainsKey(achvm.achievementId))
				achievementById.Add (achvm.achievementId, achvm);
		} 
	}

	public void AddAchievementIfNotExist(Achievement achievement)
	{
		// Matches on achievementId only, so an entry with an id already in the list is dropped.
		foreach (Achievement ach in achievements) {
			if (ach.achievementId == achievement.achievementId)
				return;
		}
		Custom.DebugLog ("BAŞARIM DB YE EKLENECEK: " + achievement.title, Custom.DebugType.GameServices);
		achievements.Add (achievement);
	}
}
