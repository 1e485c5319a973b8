// Stand-in for Unity's physics types: Rigidbody, Collider (Box, Mesh, Wheel), Collision, WheelHit, WheelFrictionCurve,
// RaycastHit, Physics, PhysicMaterial, QueryTriggerInteraction (engine not available here). There is no physics
// simulation: the types keep their values; forces change the velocity once and nothing moves by itself. The sphere
// query answers from the colliders' positions.

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		// Local to the body's transform.
		public Vector3 centerOfMass { get; set; }

		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		// A continuous force acting for one physics step: the velocity changes by force / mass * fixedDeltaTime.
		// A kinematic body ignores forces.
		public void AddForce(Vector3 force)
		{
			if (isKinematic || mass <= 0f)
				return;
			velocity += force / mass * Time.fixedDeltaTime;
		}

		// Only the linear part is applied: no inertia tensor is modelled, so the torque of the offset is left out.
		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			AddForce(force);
		}

		// Velocity of a world point moving with the body: v + w x (p - centre of mass).
		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
		}
	}

	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public PhysicMaterial sharedMaterial { get; set; }

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
	}

	public class BoxCollider : Collider
	{
	}

	public class MeshCollider : Collider
	{
	}

	public struct WheelFrictionCurve
	{
		public float extremumValue { get; set; }
	}

	public struct WheelHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Vector3 forwardDir { get; set; }
		public Vector3 sidewaysDir { get; set; }
		public float force { get; set; }
		public float sidewaysSlip { get; set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
	}

	public class WheelCollider : Collider
	{
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }
		public float steerAngle { get; set; }
		public float radius { get; set; } = 0.5f;
		public float suspensionDistance { get; set; } = 0.3f;
		// Local to the collider's transform.
		public Vector3 center { get; set; }
		public WheelFrictionCurve sidewaysFriction { get; set; } = new WheelFrictionCurve { extremumValue = 1f };

		// Nothing is ever under the wheel (no physics): always false and an empty hit.
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			return false;
		}

		// The wheel hangs at full suspension travel below its centre, turned by the steer angle.
		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			pos = transform.TransformPoint(center) - transform.up * suspensionDistance;
			quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
		}
	}

	// Contact data passed to OnCollisionEnter/Stay/Exit; there is no physics, so whoever calls those makes one.
	public class Collision
	{
		public Collision() { }

		public Collider collider { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public enum QueryTriggerInteraction
	{
		Collide = 2
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		// No collisions happen here, so there is nothing to ignore.
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
		}

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			IgnoreLayerCollision(layer1, layer2, true);
		}

		// As IgnoreCollision: nothing to ignore.
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
		}

		// The active, enabled colliders on a layer of the mask whose position lies within the radius (shapes are not
		// modelled), written into results up to its length; returns how many were written.
		public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			int count = 0;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (count < results.Length && collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0 &&
					(collider.transform.position - position).sqrMagnitude <= radius * radius)
					results[count++] = collider;
			}
			return count;
		}

		// Back to the start state (on Engine.Reset, through EngineRestState).
		internal static void ResetState()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
		}
	}
}
