// Stand-in for the TypeReferences package's ClassTypeReference: a serializable reference to a class, stored as its
// type name.
using System;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;

namespace TypeReferences
{
	/// <summary>
	/// The type is kept in the serialized field "_classRef" as "FullName, AssemblyName" (a plain full name is read
	/// too) and resolved on first use by searching the loaded assemblies. JsonUtility sees the field through
	/// [SerializeField], Newtonsoft.Json through [JsonProperty].
	/// </summary>
	[Serializable]
	public sealed class ClassTypeReference
	{
		[SerializeField, JsonProperty("_classRef")]
		private string _classRef;

		// The name last resolved and its type. A Tuple is no serializable type, so neither JsonUtility nor a clone
		// copies it.
		[NonSerialized]
		private Tuple<string, Type> _resolved;

		public ClassTypeReference()
		{
		}

		public ClassTypeReference(Type type)
		{
			Type = type;
		}

		[JsonIgnore]
		public Type Type
		{
			get
			{
				// The field may have been rewritten by a deserializer since the last lookup.
				if (_resolved == null || !string.Equals(_resolved.Item1, _classRef, StringComparison.Ordinal))
					_resolved = Tuple.Create(_classRef, Resolve(_classRef));
				return _resolved.Item2;
			}
			set
			{
				_classRef = value == null ? string.Empty : value.FullName + ", " + value.Assembly.GetName().Name;
				_resolved = Tuple.Create(_classRef, value);
			}
		}

		public static implicit operator ClassTypeReference(Type type)
		{
			return new ClassTypeReference(type);
		}

		public override string ToString()
		{
			Type type = Type;
			return type != null ? type.FullName : "(None)";
		}

		static Type Resolve(string classRef)
		{
			if (string.IsNullOrEmpty(classRef))
				return null;
			Type type = Type.GetType(classRef, false);
			if (type != null)
				return type;
			int comma = classRef.IndexOf(',');
			string fullName = (comma >= 0 ? classRef.Substring(0, comma) : classRef).Trim();
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				type = assembly.GetType(fullName, false);
				if (type != null)
					return type;
			}
			Debug.LogWarning("ClassTypeReference: class '" + classRef + "' not found.");
			return null;
		}
	}
}
