// Stands in for UnityEngine.SerializeField: makes the editor save a private field with the scene (a plain marker here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
