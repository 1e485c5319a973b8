// Stand-in for Unity's UnityEngine.Object and ScriptableObject (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		int m_InstanceID = ++s_NextId;
		string m_Name = "";
		internal bool m_Destroyed;
		internal bool m_DestroyPending;

		public string name { get { return NameOf(); } set { SetNameOf(value); } }

		internal virtual string NameOf() { return m_Name; }
		internal virtual void SetNameOf(string value) { m_Name = value ?? ""; }

		internal Object CloneShallow()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceID = ++s_NextId;
			copy.m_Destroyed = copy.m_DestroyPending = false;
			return copy;
		}

		// A destroyed object compares equal to null and converts to false, as in Unity.
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public override bool Equals(object other)
		{
			return (other == null || other is Object) && this == (Object)other;
		}

		public override int GetHashCode() { return m_InstanceID; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// ---- destruction ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { Lifecycle.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go == null)
				return;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_KeepOnLoad = true;
		}

		// ---- lookup: live objects on active GameObjects, and ScriptableObjects ----

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in Engine.s_All.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
				{
					result.Add(go);
				}
				result.AddRange(go.m_Components.FindAll(c => !c.m_Destroyed && type.IsInstanceOfType(c)));
			}
			result.AddRange(Engine.s_ScriptableObjects.FindAll(so => !so.m_Destroyed && type.IsInstanceOfType(so)));
			// An array of the asked type, as Unity returns, so callers may cast it to that type's array.
			Object[] typed = (Object[])Array.CreateInstance(type, result.Count);
			result.CopyTo(typed);
			return typed;
		}

		// ---- instantiation (see Cloner) ----

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }
	}

	public class ScriptableObject : Object
	{
		public ScriptableObject()
		{
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("Instance of " + type + " couldn't be created because it is not a ScriptableObject type.");
				return null;
			}
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Register(so);
			return so;
		}

		// A new instance is live at once: Awake and OnEnable.
		internal static void Register(ScriptableObject so)
		{
			Engine.s_ScriptableObjects.Add(so);
			Messages.Send(so, "Awake", null);
			Messages.Send(so, "OnEnable", null);
		}
	}
}
