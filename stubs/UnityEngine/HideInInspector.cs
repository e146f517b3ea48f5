// Stands in for UnityEngine.HideInInspector: hides a field from the editor's inspector (a plain marker here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
