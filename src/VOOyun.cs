using System;
using UnityEngine;

/// <summary>
/// One of "our games" for the cross-promotion button: its store address and icon.
/// </summary>
[Serializable]
public class VOOyun
{
	public string market_url;
	public Texture2D icon;

	public VOOyun()
	{
	}
}
