/*
 * Serializable three-float position with a value constructor and an empty one.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Position
{ 
	public float x;
	public float y;
	public float z;

	public Position (float _x,float _y,float _z)
	{
		this.x = _x;
		this.y = _y;
		this.z = _z;		
	}
	public Position(){}
}
