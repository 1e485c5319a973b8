// Stand-in for Unity's UnityEngine.Transform (engine not available here): a local pose (position, rotation, scale)
// under a parent, world values computed through the hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
		Quaternion m_LocalRotation = new Quaternion(0f, 0f, 0f, 1f);
		Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

		internal Transform()
		{
		}

		// ---- hierarchy ----

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_Parent))
				return;
			if (p != null && p.IsUnder(this))
			{
				Debug.LogError("Cannot make '" + name + "' a child of one of its own children.");
				return;
			}
			Vector3 worldPos = position, worldScale = lossyScale;
			Quaternion worldRot = rotation;
			bool wasActive = m_GameObject.activeInHierarchy;
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
				// A detached child stays in the scene (or the kept set) its old root was in.
				m_GameObject.m_KeepOnLoad = root.m_GameObject.m_KeepOnLoad;
			}
			Engine.s_Roots.Remove(m_GameObject);
			m_Parent = p;
			if (p != null)
			{
				p.m_Children.Add(this);
			}
			else if (Engine.s_All.Contains(m_GameObject))
			{
				Engine.s_Roots.Add(m_GameObject);
			}
			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
				Vector3 ps = p != null ? p.lossyScale : new Vector3(1f, 1f, 1f);
				m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
			}
			bool isActive = m_GameObject.activeInHierarchy;
			if (isActive && !wasActive)
			{
				Lifecycle.Activate(m_GameObject);
			}
			else if (wasActive && !isActive)
			{
				Lifecycle.Deactivate(m_GameObject);
			}
		}

		bool IsUnder(Transform ancestor)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
			{
				if (ReferenceEquals(t, ancestor))
					return true;
			}
			return false;
		}

		public Transform root { get { return m_Parent != null ? m_Parent.root : this; } }
		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_Children.Count)
			{
				throw new UnityException("Transform child out of bounds");
			}
			return m_Children[index];
		}

		// A direct child by name, or a path "a/b" below this transform.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t?.m_Children.Find(c => c.name == part);
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		// ---- local and world pose ----

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = TMath.Normalize(value); } }

		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 localEulerAngles
		{
			get { return TMath.ToEuler(m_LocalRotation); }
			set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 position
		{
			get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
			set { m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
			set { localRotation = m_Parent != null ? TMath.Inverse(m_Parent.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return TMath.ToEuler(rotation); }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		// The product of the scales up the hierarchy (exact without rotated, non-uniform parents, as in Unity).
		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_Parent != null ? m_Parent.lossyScale : new Vector3(1f, 1f, 1f);
				return new Vector3(s.x * m_LocalScale.x, s.y * m_LocalScale.y, s.z * m_LocalScale.z);
			}
		}

		public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } set { rotation = Quaternion.LookRotation(value); } }

		public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }
		public Vector3 up { get { return rotation * new Vector3(0f, 1f, 0f); } }

		// ---- conversions ----

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_LocalRotation * new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z) + m_LocalPosition;
			return m_Parent != null ? m_Parent.TransformPoint(v) : v;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = TMath.Inverse(m_LocalRotation) * ((m_Parent != null ? m_Parent.InverseTransformPoint(p) : p) - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}

		public Vector3 InverseTransformDirection(Vector3 direction) { return TMath.Inverse(rotation) * direction; }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		// ---- motion ----

		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
			localRotation = m_LocalRotation * q;
		}

		public void LookAt(Transform target)
		{
			if (target != null)
			{
				LookAt(target.position);
			}
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.x * d.x + d.y * d.y + d.z * d.z > 1e-12f)
			{
				rotation = Quaternion.LookRotation(d);
			}
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	// Quaternion helpers the transform needs, built on the fields of Vector3/Quaternion only.
	internal static class TMath
	{
		internal static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return n < 1e-12f ? new Quaternion(0f, 0f, 0f, 1f) : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		internal static Quaternion Normalize(Quaternion q)
		{
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return n < 1e-6f ? new Quaternion(0f, 0f, 0f, 1f) : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		// Unity's Euler order: Z, then X, then Y (q = qY * qX * qZ); degrees in [0, 360).
		internal static Vector3 ToEuler(Quaternion q)
		{
			q = Normalize(q);
			float sinX = -2f * (q.y * q.z - q.w * q.x);
			double x, y, z;
			if (Math.Abs(sinX) < 0.99999f)
			{
				x = Math.Asin(sinX);
				y = Math.Atan2(2f * (q.x * q.z + q.w * q.y), 1f - 2f * (q.x * q.x + q.y * q.y));
				z = Math.Atan2(2f * (q.x * q.y + q.w * q.z), 1f - 2f * (q.x * q.x + q.z * q.z));
			}
			else
			{
				x = Math.Sign(sinX) * Math.PI / 2;
				y = Math.Atan2(-2f * (q.x * q.z - q.w * q.y), 1f - 2f * (q.y * q.y + q.z * q.z));
				z = 0;
			}
			return new Vector3(Degrees(x), Degrees(y), Degrees(z));
		}

		static float Degrees(double radians)
		{
			float a = (float)(radians * 180.0 / Math.PI) % 360f;
			a = a < 0f ? a + 360f : a;
			return a >= 359.9999f ? 0f : a;
		}
	}
}
