// Stand-in for the vehicle-physics asset's Wheel (the per-wheel setup: its WheelCollider and visual mesh).
using System;
using UnityEngine;

[Serializable]
public class Wheel
{
	public WheelCollider wheelCollider;
	public Transform wheelMeshTransform;
}
