// Stand-in for Unity's rendering types: Camera, Material, Renderer, MeshRenderer, MeshFilter, Mesh, Light,
// ParticleSystem and Gizmos (engine not available here). Nothing is drawn: the types keep their values (a material
// only its colours, a mesh no normals).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		// Bit n set: the camera draws layer n (all layers by default).
		public int cullingMask { get; set; } = -1;

		// Width over height of the full-screen view.
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled && go.activeInHierarchy)
						return cam;
				}
				return null;
			}
		}

		// Half the view's height and width at distance 1 (perspective) or in world units (orthographic).
		void HalfExtents(float distance, out float halfWidth, out float halfHeight)
		{
			halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
			halfWidth = halfHeight * aspect;
		}

		// Viewport: (0,0) bottom left, (1,1) top right; z the distance in front of the camera (negative behind it).
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfWidth, halfHeight;
			HalfExtents(orthographic ? 1f : local.z, out halfWidth, out halfHeight);
			return new Vector3(local.x / (2f * halfWidth) + 0.5f, local.y / (2f * halfHeight) + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfWidth, halfHeight;
			HalfExtents(orthographic ? 1f : position.z, out halfWidth, out halfHeight);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		// Unity makes materials from a shader; there are no shaders here, so a material starts empty.
		public Material() { }

		public void SetColor(string name, Color value) { colors[name] = value; }

		// Black with zero alpha for a property never set.
		public Color GetColor(string name)
		{
			Color c;
			return colors.TryGetValue(name, out c) ? c : new Color(0f, 0f, 0f, 0f);
		}

		// Nothing reads floats or textures back, so they are not kept.
		public void SetFloat(string name, float value) { }

		public void SetTexture(string name, Texture value) { }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		bool ownsMesh;

		// This filter's own mesh: a new one when there is none, otherwise (once) a copy of the shared one.
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null)
					sharedMesh = new Mesh();
				else if (!ownsMesh)
					sharedMesh = new Mesh(sharedMesh);
				ownsMesh = true;
				return sharedMesh;
			}
			set
			{
				sharedMesh = value;
				ownsMesh = true;
			}
		}
	}

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector2[] m_UV = new Vector2[0];
		int[] m_Triangles = new int[0];

		public Mesh() { }

		internal Mesh(Mesh source)
		{
			name = source.name;
			m_Vertices = (Vector3[])source.m_Vertices.Clone();
			m_UV = (Vector2[])source.m_UV.Clone();
			m_Triangles = (int[])source.m_Triangles.Clone();
			bounds = source.bounds;
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_UV.Clone(); }
			set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		// Setting the triangles also recalculates the bounds; indices outside the vertices are refused.
		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set
			{
				int[] tris = value == null ? new int[0] : value;
				foreach (int index in tris)
				{
					if (index < 0 || index >= m_Vertices.Length)
					{
						Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
						return;
					}
				}
				m_Triangles = (int[])tris.Clone();
				RecalculateBounds();
			}
		}

		public Bounds bounds { get; set; }

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_UV = new Vector2[0];
			m_Triangles = new int[0];
			bounds = new Bounds();
		}

		// Box around all vertices.
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			Bounds b = new Bounds();
			b.SetMinMax(min, max);
			bounds = b;
		}

		// Nothing reads normals back, so none are kept.
		public void RecalculateNormals()
		{
		}
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public float shadowStrength { get; set; } = 1f;
	}

	// No particles are simulated. A system emits while it plays (looping: without end; otherwise for
	// "duration" seconds of game time after Play) and is alive while it emits and for "startLifetime" seconds after.
	// It starts playing when created (Unity's "play on awake").
	public class ParticleSystem : Component
	{
		public bool loop { get; set; } = true;
		public float duration { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;

		float playStartTime;

		public ParticleSystem() { Play(); }

		public void Play()
		{
			playStartTime = Time.time;
		}

		public bool IsAlive(bool withChildren)
		{
			if (AliveSelf())
				return true;
			if (withChildren)
			{
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
				{
					if (!ReferenceEquals(child, this) && child.AliveSelf())
						return true;
				}
			}
			return false;
		}

		bool AliveSelf()
		{
			float end = loop ? float.PositiveInfinity : playStartTime + duration;
			return Time.time < end + startLifetime;
		}
	}

	// Editor drawing aids: nothing is drawn.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
