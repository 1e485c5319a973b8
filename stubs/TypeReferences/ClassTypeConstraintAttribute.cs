// Stand-in for the TypeReferences package's ClassTypeConstraintAttribute and ClassExtendsAttribute (the
// inspector's filter for which classes a ClassTypeReference may name).
using System;
using UnityEngine;

namespace TypeReferences
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public abstract class ClassTypeConstraintAttribute : PropertyAttribute
	{
	}

	public sealed class ClassExtendsAttribute : ClassTypeConstraintAttribute
	{
		public ClassExtendsAttribute(Type baseType)
		{
		}
	}
}
