/*
 * An asset that wraps one ModeCore, listed by ModeDB.
 */
using UnityEngine;

public class ModeObj : ScriptableObject 
{
	public ModeCore modeCore = new ModeCore();
}
