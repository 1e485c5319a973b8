// Stand-in for Unity's UnityEngine.JsonUtility (engine not available here), on Newtonsoft.Json with Unity's field
// rules: public fields and [SerializeField] non-public fields of the type and its bases, no properties, no static,
// readonly or [NonSerialized] fields, nested classes only when [Serializable]; references to UnityEngine.Object are
// left out (neither written nor read).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityFieldResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			NullValueHandling = NullValueHandling.Include,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			FloatParseHandling = FloatParseHandling.Double
		};

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json))
				return;
			if (objectToOverwrite == null)
			{
				throw new ArgumentNullException("objectToOverwrite");
			}
			JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
		}

		internal sealed class UnityFieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				HashSet<string> names = new HashSet<string>();
				for (Type t = objectType; t != null && t != typeof(object) && !SerializationRules.IsEngineBase(t); t = t.BaseType)
				{
					bool standIn = t.Assembly == typeof(JsonUtility).Assembly && !typeof(Object).IsAssignableFrom(t);
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						// Stand-in data types (vectors, colours...) keep all their fields, as Unity's native ones do.
						bool serialized = standIn ? SerializationRules.IsSerializableType(f.FieldType, false) : SerializationRules.IsSerializedField(f, false);
						if (!serialized || names.Contains(f.Name))
							continue;
						names.Add(f.Name);
						members.Add(f);
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = true;
				p.Writable = true;
				return p;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract c = base.CreateObjectContract(objectType);
				if (c.DefaultCreator == null && objectType.IsClass && !objectType.IsAbstract)
				{
					ConstructorInfo ctor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
					if (ctor != null)
					{
						c.DefaultCreator = () => ctor.Invoke(null);
					}
				}
				return c;
			}
		}
	}

	// Which fields Unity serializes (for JsonUtility and for Instantiate's copy).
	internal static class SerializationRules
	{
		internal static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);
		}

		// A game field Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized], of a
		// serializable type (references to Unity objects only where asked for).
		internal static bool IsSerializedField(FieldInfo f, bool allowObjects)
		{
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
				&& IsSerializableType(f.FieldType, allowObjects);
		}

		internal static bool IsSerializableType(Type t, bool allowObjects)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsElementType(t.GetElementType(), allowObjects);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsElementType(t.GetGenericArguments()[0], allowObjects);
			return IsElementType(t, allowObjects);
		}

		internal static bool IsElementType(Type t, bool allowObjects)
		{
			if (typeof(Object).IsAssignableFrom(t))
				return allowObjects;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
				return true;
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
				return false;
			if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t) || t == typeof(object))
				return false;
			if (t.Assembly == typeof(JsonUtility).Assembly)
				return true;
			if (t.IsGenericType && t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal))
				return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}
	}
}
