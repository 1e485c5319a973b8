/*
 * Serializable data for one menu window: its MenuTree, header, objects to toggle, popup flags and
 * title key.
 */
using UnityEngine;
using System;

[Serializable]
public class MenuWindow
{
	public MenuTree menuTree;
	public GameObject header;
	public GameObject[] objsToActive;
	public GameObject[] objsToDeactive;
	public bool isPopup;
	public bool popupClose;
	public string titleLocalizeKey;
}
