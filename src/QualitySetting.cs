/*
 * Serializable bundle of quality level, shadow flag and a two-slot material array.
 */
using UnityEngine;
using System;

[Serializable]
public class QualitySetting
{
	public GraphicQuality graphicQuality;
	public bool shadowActive = false;
	public Material[] materials = new Material[2];
}
