// Stands in for UnityEngine.Input: the keyboard, mouse and touch screen; the stand-in has none, so no touches, no buttons and the pointer at the origin.
using System;

namespace UnityEngine
{
	public static class Input
	{
		public static int touchCount
		{
			get { return 0; }
		}

		/// <summary>There are no touches, so every index is out of range, as in Unity.</summary>
		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}

		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static bool GetMouseButton(int button)
		{
			return false;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}

		/// <summary>With no keyboard, mouse or stick, every axis rests at 0.</summary>
		public static float GetAxis(string axisName)
		{
			return 0f;
		}
	}
}
