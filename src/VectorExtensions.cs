/*
 * Extension and static helpers for Unity value types: exact component-wise equality checks, matrix
 * copying, planar normalization, and a name lookup in a transform hierarchy. The comparisons use
 * == on each float with no tolerance, so nearly equal values compare unequal.
 */
using UnityEngine;

public static class VectorExtensions {

	// Сравнение Vector3
	public static bool Compare(this Vector3 v, Vector3 v2)
	{
		return v.x == v2.x && v.y == v2.y && v.z == v2.z;
	}
	
	// Сравнение Vector4
	public static bool Compare(this Vector4 v, Vector4 v2)
	{
		return v.x == v2.x && v.y == v2.y && v.z == v2.z && v.w == v2.w;
	}
	
	// Сравнение цвета
	public static bool Compare(this Color v, Color v2)
	{
		return v.r == v2.r && v.g == v2.g && v.b == v2.b && v.a == v2.a;
	}
	
	// Сравнение кватернионов
	public static bool Compare(this Quaternion v, Quaternion v2)
	{
		return v.x == v2.x && v.y == v2.y && v.z == v2.z && v.w == v2.w;
	}
	
	// Сравнение матриц
	public static bool Compare(this Matrix4x4 v, ref Matrix4x4 v2)
	{
		return v.m00 == v2.m00 && v.m01 == v2.m01 && v.m02 == v2.m02 && v.m03 == v2.m03 &&
			   v.m10 == v2.m10 && v.m11 == v2.m11 && v.m12 == v2.m12 && v.m13 == v2.m13 &&
			   v.m20 == v2.m20 && v.m21 == v2.m21 && v.m22 == v2.m22 && v.m23 == v2.m23 &&
			   v.m30 == v2.m30 && v.m31 == v2.m31 && v.m32 == v2.m32 && v.m33 == v2.m33;
	}

	// Сравнение матриц
	public static bool Compare(ref Matrix4x4 v, ref Matrix4x4 v2)
	{
		// Plain static rather than extension, so both matrices are passed by reference.
		return v.m00 == v2.m00 && v.m01 == v2.m01 && v.m02 == v2.m02 && v.m03 == v2.m03 &&
			   v.m10 == v2.m10 && v.m11 == v2.m11 && v.m12 == v2.m12 && v.m13 == v2.m13 &&
			   v.m20 == v2.m20 && v.m21 == v2.m21 && v.m22 == v2.m22 && v.m23 == v2.m23 &&
			   v.m30 == v2.m30 && v.m31 == v2.m31 && v.m32 == v2.m32 && v.m33 == v2.m33;
	}
	
	// Копирование матрицы
	public static void CopyFrom(ref Matrix4x4 v, ref Matrix4x4 v2)
	{
		// Overwrites every element of v with the matching element of v2.
		v.m00 = v2.m00; v.m01 = v2.m01; v.m02 = v2.m02; v.m03 = v2.m03;
		v.m10 = v2.m10; v.m11 = v2.m11; v.m12 = v2.m12; v.m13 = v2.m13;
		v.m20 = v2.m20; v.m21 = v2.m21; v.m22 = v2.m22; v.m23 = v2.m23;
		v.m30 = v2.m30; v.m31 = v2.m31; v.m32 = v2.m32; v.m33 = v2.m33;
	}

	// Нормализовать вектор на плоскости XZ
	public static Vector3 NormalizeXZ(this Vector3 v)
	{
		float L = Mathf.Sqrt(v.x * v.x + v.z * v.z);
		// The whole vector is divided, y included, and then y is zeroed: (3,5,4) gives L=5 and
		// (0.6,0,0.8). A zero XZ length skips the division and yields (0,0,0).
		if (L != 0.0f) v /= L;
		v.y = 0.0f;
		return v;
	}
	
	// Нормализовать вектор на плоскости XZ
	public static Vector3 NormalizeXZ(this Vector3 v, out float l)
	{
		// l receives the XZ length measured before the division.
		l = Mathf.Sqrt(v.x * v.x + v.z * v.z);
		if (l != 0.0f) v /= l;
		v.y = 0.0f;
		return v;
	}
	
	// Нормализовать вектор на плоскости XY
	public static Vector3 NormalizeXY(this Vector3 v)
	{
		float L = Mathf.Sqrt(v.x * v.x + v.y * v.y);
		if (L != 0.0f) v /= L;
		// Same as NormalizeXZ with z dropped: (3,4,7) becomes (0.6,0.8,0).
		v.z = 0.0f;
		return v;		
	}
	
	// Нормализовать вектор на плоскости XY
	public static Vector3 NormalizeXY(this Vector3 v, out float l)
	{
		l = Mathf.Sqrt(v.x * v.x + v.y * v.y);
		if (l != 0.0f) v /= l;
		v.z = 0.0f;
		return v;
	}
	
	// Поиск дочернего объекта по имени
	public static Transform FindChildByName(this Transform root, string name)
	{
		// The array includes root itself and, with this overload, only active objects. The first
		// match in the returned order wins, and null is returned if none matches.
		Transform[] childs = root.GetComponentsInChildren<Transform>();
		
		foreach (Transform child in childs)
		{
			if (child.name == name)
			{
				return child;
			}
		}
		
		return null;
	}
}
