// Stands in for UnityEngine.ImageEffectOpaque: runs an image effect before transparent geometry (a plain marker here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ImageEffectOpaque : Attribute
	{
	}
}
