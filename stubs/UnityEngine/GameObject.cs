// Stand-in for Unity's UnityEngine.GameObject (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a game object's transform and component list, passes activation changes on to the
	/// lifecycle code, and answers component, hierarchy and tag lookups by walking the transform
	/// tree depth-first, parents first.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal readonly Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_KeepOnLoad;
		string m_Tag = "Untagged";
		int m_Layer;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool register)
		{
			this.name = name;
			m_Transform = new Transform { m_GameObject = this };
			m_Components.Add(m_Transform);
			if (register)
			{
				Engine.Register(this);
			}
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any tag string is stored in this stub, unlike Unity, which throws when the tag is not
		/// defined.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; } }

		public int layer
		{
			get { return m_Layer; }
			set
			{
				if (value < 0 || value > 31)
				{
					Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
					return;
				}
				m_Layer = value;
			}
		}

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform p = m_Transform.m_Parent;
				return !m_Destroyed && m_ActiveSelf && (p == null || p.m_GameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (m_Destroyed || m_ActiveSelf == value)
				return;
			Transform p = m_Transform.m_Parent;
			bool parentActive = p == null || p.m_GameObject.activeInHierarchy;
			m_ActiveSelf = value;
			if (parentActive && value)
			{
				Lifecycle.Activate(this);
			}
			else if (parentActive)
			{
				Lifecycle.Deactivate(this);
			}
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// Created by reflection; Awake and OnEnable run at once when the object is active in the hierarchy.
		public Component AddComponent(Type componentType)
		{
			if (m_Destroyed || componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: '" + componentType + "' cannot be added to '" + name + "'.");
				return null;
			}
			if (componentType == typeof(Transform))
				return m_Transform;
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.m_Type) == null)
				{
					AddComponent(req.m_Type);
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			Lifecycle.AwakeAndEnable(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return m_Components.Find(c => !c.m_Destroyed && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return Collect<T>(this, false, true, false).ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return First(Collect<T>(this, true, includeInactive, true)); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(this, true, includeInactive, false).ToArray(); }
		public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
		public T GetComponentInParent<T>(bool includeInactive) { return First(InParents<T>(includeInactive, true)); }

		static T First<T>(List<T> list) { return list.Count > 0 ? list[0] : default(T); }

		List<T> InParents<T>(bool includeInactive, bool firstOnly)
		{
			List<T> list = new List<T>();
			for (Transform t = m_Transform; t != null && !(firstOnly && list.Count > 0); t = t.m_Parent)
			{
				list.AddRange(Collect<T>(t.m_GameObject, false, includeInactive, firstOnly));
			}
			return list;
		}

		// Depth-first, this object first; inactive objects are skipped unless asked for.
		static List<T> Collect<T>(GameObject root, bool children, bool includeInactive, bool firstOnly)
		{
			Type type = typeof(T);
			List<T> list = new List<T>();
			foreach (GameObject go in children ? HierarchyOf(root, includeInactive) : new List<GameObject> { root })
			{
				if (!includeInactive && !go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_Components)
				{
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
					{
						list.Add((T)(object)c);
						if (firstOnly)
							return list;
					}
				}
			}
			return list;
		}

		// The object and its descendants, parents first (only those active in the hierarchy unless asked for).
		internal static List<GameObject> HierarchyOf(GameObject root, bool includeInactive)
		{
			List<GameObject> list = new List<GameObject>();
			Stack<Transform> stack = new Stack<Transform>();
			stack.Push(root.m_Transform);
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				if (includeInactive || t.m_GameObject.activeInHierarchy)
				{
					list.Add(t.m_GameObject);
					for (int i = t.m_Children.Count - 1; i >= 0; i--)
					{
						stack.Push(t.m_Children[i]);
					}
				}
			}
			return list;
		}

		// ---- messages (to the MonoBehaviours, private methods too) ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Deliver(new List<GameObject> { this }, methodName, value, options);
		}

		static void Deliver(List<GameObject> targets, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in targets)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!c.m_Destroyed && c is MonoBehaviour)
					{
						received |= Messages.Send(c, methodName, value);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// ---- static lookup (active objects only) ----

		public static GameObject FindGameObjectWithTag(string tag) { return First(new List<GameObject>(FindGameObjectsWithTag(tag))); }

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.s_All.FindAll(go => go.activeInHierarchy && go.m_Tag == tag).ToArray();
		}
	}
}
