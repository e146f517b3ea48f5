// Stands in for the UI widget plug-in's UIPanel: the container of widgets, with its alpha and its clip area (nothing is drawn or clipped).
using UnityEngine;

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	Vector4 mClipRange = Vector4.zero;
	Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	/// <summary>The clip area in the panel's space: x, y = centre, z, w = width, height (0 = no clipping).</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	/// <summary>How far the clip area has been moved from baseClipRegion, by scrolling.</summary>
	internal Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	internal bool hasClipping { get { return mClipRange.z > 0f && mClipRange.w > 0f; } }

	/// <summary>The clip area with the offset applied.</summary>
	internal Vector4 finalClipRegion
	{
		get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
	}

	/// <summary>
	/// The shift (in the panel's space) that brings the rectangle min..max inside the clip area.
	/// A rectangle larger than the area is shifted so its left and top edges show. Zero when the
	/// panel does not clip.
	/// </summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		if (!hasClipping) return Vector3.zero;
		Vector4 clip = finalClipRegion;
		float cx0 = clip.x - clip.z * 0.5f;
		float cx1 = clip.x + clip.z * 0.5f;
		float cy0 = clip.y - clip.w * 0.5f;
		float cy1 = clip.y + clip.w * 0.5f;
		return new Vector3(ConstrainAxis(min.x, max.x, cx0, cx1, true), ConstrainAxis(min.y, max.y, cy0, cy1, false), 0f);
	}

	static float ConstrainAxis(float min, float max, float clipMin, float clipMax, bool keepMinEdge)
	{
		if (max - min > clipMax - clipMin)
			return keepMinEdge ? clipMin - min : clipMax - max;
		if (min < clipMin) return clipMin - min;
		if (max > clipMax) return clipMax - max;
		return 0f;
	}
}
