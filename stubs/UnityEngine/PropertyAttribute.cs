// Stands in for UnityEngine.PropertyAttribute: the base of the field attributes that shape the inspector.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}
}
