/*
 * An asset that ties one MissionType to hidden menu atlas and sprite fields.
 */
using UnityEngine;

public class MissionTypeObj : ScriptableObject 
{
	public MissionType type;
	[HideInInspector] public UIAtlas menuAtlas;
	[HideInInspector] public string menuSpriteName;
}
