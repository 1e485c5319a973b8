/*
 * Serializable achievement data. Each Achievement holds per-platform ids, texts, a mode type
 * limited to subclasses of Mode, and a list of AchieveCondition entries. Each condition pairs a
 * Parameter with a target score, a comparison operator, when the check runs, how the score is
 * read, and a duration with its own running timer.
 */
using System;
using System.Collections.Generic; 
using UnityEngine;

[System.Serializable]
public class AchieveCondition
{
	public Parameter param;
	public float score;

	public bool completed;

	public CustomOperator comparing;

	public AchievementCheckTime checkTime;
	public AchievementScoreType scoreType;

	public float duration;
	public float m_timer;

	public AchieveCondition()
	{
		completed = false;
		score = 0f;
		duration = 0;
		checkTime = AchievementCheckTime.Runtime;
		m_timer = 0;
	}
}

[System.Serializable]
public class Achievement
{
	public string title;

	public string androidId;
	public string iosId;
	public int gsId;

	public string description;
	public string unachievedDescription;

	public DateTime lastReportedDate;

	[TypeReferences.ClassExtends(typeof(Mode))]
	public TypeReferences.ClassTypeReference mode;

	public List<AchieveCondition> conditions = new List<AchieveCondition>();

	[HideInInspector]
	public string achievementId;

	public bool completed;

	public SocialPlatform socialPlatform = SocialPlatform.Both;

    public bool allCond;
	[SerializeField]
	public UIAtlas atlas;
	[SerializeField]
	public string spritename;
	public Achievement()
	{
		completed = false;
		socialPlatform = SocialPlatform.Both;
	}

	/// <summary>
	/// Copies only the texts, the completion flag, the last report date and the platform choice.
	/// The ids, mode, conditions, allCond, atlas and sprite name keep their current values.
	/// </summary>
	public void Copy(Achievement obj)
	{
		title = obj.title;
		description = obj.description;
		completed = obj.completed;
		lastReportedDate = obj.lastReportedDate;
		unachievedDescription = obj.unachievedDescription;
		socialPlatform = obj.socialPlatform;
	}
}
