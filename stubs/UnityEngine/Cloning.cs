// Stand-in for Unity's Object.Instantiate copy (engine not available here): a GameObject is cloned with its children
// and components; serialized fields are copied, references into the cloned hierarchy point at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const int MaxDepth = 10;

		internal static Object Clone(Object original, Transform parent)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
			if (srcGo == null)
				return CloneAsset(original, map);
			// Build the copy unregistered and asleep, copy the fields, place it, then register and wake it.
			GameObject clone = CloneTree(srcGo, map);
			clone.name = srcGo.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map, 0);
				}
			}
			Transform t = clone.m_Transform;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			foreach (GameObject go in GameObject.HierarchyOf(clone, true))
			{
				Engine.Register(go);
			}
			if (clone.activeInHierarchy)
			{
				Lifecycle.Activate(clone);
			}
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name, false);
			g.m_ActiveSelf = src.m_ActiveSelf;
			g.tag = src.tag;
			g.layer = src.layer;
			Transform st = src.m_Transform, gt = g.m_Transform;
			gt.localPosition = st.localPosition;
			gt.localRotation = st.localRotation;
			gt.localScale = st.localScale;
			map[src] = g;
			map[st] = gt;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = g;
				if (c is Behaviour)
				{
					((Behaviour)n).m_Enabled = ((Behaviour)c).m_Enabled;
				}
				g.m_Components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st.m_Children)
			{
				if (child.m_GameObject.m_Destroyed)
					continue;
				GameObject cc = CloneTree(child.m_GameObject, map);
				cc.m_Transform.m_Parent = gt;
				gt.m_Children.Add(cc.m_Transform);
			}
			return g;
		}

		// A ScriptableObject (woken like a new one) or a stand-in asset (material, mesh...).
		static Object CloneAsset(Object original, Dictionary<object, object> map)
		{
			ScriptableObject so = original is ScriptableObject ? (ScriptableObject)Activator.CreateInstance(original.GetType(), true) : null;
			Object copy = so ?? original.CloneShallow();
			map[original] = copy;
			CopyFields(original, copy, map, 0);
			copy.name = original.name + "(Clone)";
			if (so != null)
			{
				ScriptableObject.Register(so);
			}
			return copy;
		}

		// Copies the fields Unity would serialize; for the stand-ins' own types (native objects in Unity) all fields.
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object) && !SerializationRules.IsEngineBase(t); t = t.BaseType)
			{
				bool standIn = t.Assembly == typeof(Cloner).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = standIn ? !typeof(Delegate).IsAssignableFrom(f.FieldType) : SerializationRules.IsSerializedField(f, true);
					if (!serialized)
						continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
				}
			}
		}

		// Unity objects: the clone's counterpart when inside the cloned hierarchy, else the same reference. Arrays and
		// lists: new ones with copied items. [Serializable] classes and structs: copied field by field. Anything
		// else (values, strings) as it is.
		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			object mapped;
			if (v is Object)
				return map.TryGetValue(v, out mapped) ? mapped : v;
			if (v == null || v is string || depth >= MaxDepth)
				return v;
			Type type = v.GetType();
			if (v is Array && type.GetArrayRank() == 1)
			{
				Array a = (Array)v, n = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				}
				return n;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v)
				{
					list.Add(CopyValue(item, map, depth + 1));
				}
				return list;
			}
			if (type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false))
				return v;
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			object copy = type.IsValueType ? RuntimeHelpers.GetObjectValue(v) : ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
