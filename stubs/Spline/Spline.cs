// Stand-in for the spline helper's Spline: expands control points into a path of evenly counted
// samples (a Catmull-Rom curve through the points, or straight lines between them) and finds the
// point of a path closest to a position.
using System;
using UnityEngine;

public static class Spline
{
	/// <summary>
	/// steps samples of the curve through points, from the first point to the last. easing spreads
	/// them along the curve; with nonLinearLength each stretch between two points gets a share of the
	/// samples by its length, else all stretches get the same share; with autoCalcTangent the curve
	/// is a Catmull-Rom spline (tangents from the neighbouring points), else straight lines.
	/// </summary>
	public static Vector3[] ExpandPath(Vector3[] points, int steps, EasingType easing, bool nonLinearLength, bool autoCalcTangent)
	{
		if (points == null || points.Length == 0 || steps <= 0)
			return new Vector3[0];

		float[] lengths = new float[Math.Max(0, points.Length - 1)];
		for (int i = 0; i < lengths.Length; i++)
			lengths[i] = nonLinearLength ? Vector3.Distance(points[i], points[i + 1]) : 1f;

		Vector3[] path = new Vector3[steps];
		for (int k = 0; k < steps; k++)
		{
			int segment;
			float t;
			Locate(lengths, Ease(SampleParameter(k, steps), easing), out segment, out t);
			if (lengths.Length == 0)
				path[k] = points[0];
			else if (autoCalcTangent)
				path[k] = CatmullRom(points[Math.Max(segment - 1, 0)], points[segment], points[segment + 1], points[Math.Min(segment + 2, points.Length - 1)], t);
			else
				path[k] = Vector3.Lerp(points[segment], points[segment + 1], t);
		}
		return path;
	}

	/// <summary>
	/// steps rotations turning through the given ones in order, spread as ExpandPath spreads its
	/// samples; with nonLinearLength the length of a stretch is the angle between its two rotations.
	/// Neighbouring rotations are joined by spherical interpolation, so autoCalcTangent does not
	/// change the result.
	/// </summary>
	public static Quaternion[] ExpandPathRotation(Quaternion[] rotations, int steps, EasingType easing, bool nonLinearLength, bool autoCalcTangent)
	{
		if (rotations == null || rotations.Length == 0 || steps <= 0)
			return new Quaternion[0];

		float[] lengths = new float[Math.Max(0, rotations.Length - 1)];
		for (int i = 0; i < lengths.Length; i++)
			lengths[i] = nonLinearLength ? Quaternion.Angle(rotations[i], rotations[i + 1]) : 1f;

		Quaternion[] result = new Quaternion[steps];
		for (int k = 0; k < steps; k++)
		{
			int segment;
			float t;
			Locate(lengths, Ease(SampleParameter(k, steps), easing), out segment, out t);
			result[k] = lengths.Length == 0 ? rotations[0] : Quaternion.Slerp(rotations[segment], rotations[segment + 1], t);
		}
		return result;
	}

	/// <summary>
	/// The point of path (taken as straight lines between its samples) closest to pos; lastSegment
	/// is set to the index of the sample that starts the stretch holding it. The path is already
	/// expanded, so easing, nonLinearLength and autoCalcTangent do not change the answer.
	/// </summary>
	public static Vector3 Interp(ref int lastSegment, Vector3[] path, Vector3 pos, EasingType easing, bool nonLinearLength, bool autoCalcTangent)
	{
		if (path == null || path.Length == 0)
		{
			lastSegment = 0;
			return pos;
		}
		if (path.Length == 1)
		{
			lastSegment = 0;
			return path[0];
		}

		Vector3 best = path[0];
		float bestDistance = float.MaxValue;
		int bestSegment = 0;
		for (int i = 0; i < path.Length - 1; i++)
		{
			Vector3 a = path[i];
			Vector3 ab = path[i + 1] - a;
			float lengthSquared = Vector3.Dot(ab, ab);
			float t = lengthSquared > 0f ? Mathf.Clamp01(Vector3.Dot(pos - a, ab) / lengthSquared) : 0f;
			Vector3 point = a + ab * t;
			float distance = (pos - point).sqrMagnitude;
			if (distance < bestDistance)
			{
				bestDistance = distance;
				best = point;
				bestSegment = i;
			}
		}
		lastSegment = bestSegment;
		return best;
	}

	static float SampleParameter(int index, int steps)
	{
		return steps > 1 ? (float)index / (steps - 1) : 0f;
	}

	static float Ease(float u, EasingType easing)
	{
		switch (easing)
		{
			case EasingType.InOutCubic:
				if (u < 0.5f)
					return 4f * u * u * u;
				float v = -2f * u + 2f;
				return 1f - v * v * v / 2f;
			default:
				return u;
		}
	}

	/// <summary>The stretch (index of its first point) and the fraction within it at share u of the total length.</summary>
	static void Locate(float[] lengths, float u, out int segment, out float t)
	{
		segment = 0;
		t = 0f;
		if (lengths.Length == 0)
			return;

		float total = 0f;
		foreach (float length in lengths)
			total += length;
		if (total <= 0f)
		{
			for (int i = 0; i < lengths.Length; i++)
				lengths[i] = 1f;
			total = lengths.Length;
		}

		float target = Mathf.Clamp01(u) * total;
		for (int i = 0; i < lengths.Length; i++)
		{
			if (target <= lengths[i] || i == lengths.Length - 1)
			{
				segment = i;
				t = lengths[i] > 0f ? Mathf.Clamp01(target / lengths[i]) : 0f;
				return;
			}
			target -= lengths[i];
		}
	}

	static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float t2 = t * t;
		float t3 = t2 * t;
		return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}
}
