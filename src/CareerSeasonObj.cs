/*
 * A ScriptableObject asset that wraps one Season, plus hidden atlas and sprite fields.
 */
using UnityEngine;
using System;

[Serializable]
public class CareerSeasonObj : ScriptableObject
{
	[HideInInspector][SerializeField] private UIAtlas mAtlas;
	[HideInInspector][SerializeField] private string mSpriteName;
	public Season m_season = new Season();
}
