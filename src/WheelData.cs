// Stand-in for the vehicle-physics asset's WheelData (per-wheel runtime data of VehicleController). It lives in the
// game's assembly, not in stubs/, because its groundMaterial field is the game's own GroundMaterial.
using UnityEngine;

public class WheelData
{
	public Wheel wheel;
	public WheelCollider collider;
	public Transform transform;

	public bool grounded;
	public WheelHit hit;
	public RaycastHit rayHit;
	public Vector3 origin;
	public Vector3 velocity;
	public Vector2 localVelocity;
	public Vector2 tireSlip;
	public float angularVelocity;
	public float combinedTireSlip;
	public float downforceRatio;
	public bool isBraking;

	// Passed by ref to VehicleController.UpdateGroundMaterialCached, so these must stay fields.
	public PhysicMaterial lastPhysicMaterial;
	public GroundMaterial groundMaterial;
}
