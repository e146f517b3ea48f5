// Stands in for the UI widget plug-in's UIWidget: a rectangle on screen with colour, alpha, depth, size and pivot (nothing is drawn).
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth = 0;
	protected bool mChanged = true;
	Texture mTexture;

	public Color color
	{
		get { return mColor; }
		set
		{
			if (mColor != value)
			{
				mColor = value;
				MarkAsChanged();
			}
		}
	}

	public override float alpha
	{
		get { return mColor.a; }
		set
		{
			Color c = mColor;
			c.a = value;
			color = c;
		}
	}

	public int depth
	{
		get { return mDepth; }
		set
		{
			if (mDepth != value)
			{
				mDepth = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>Width in pixels; a widget is never narrower than 2.</summary>
	public int width
	{
		get { return mWidth; }
		set
		{
			int w = Mathf.Max(2, value);
			if (mWidth != w)
			{
				mWidth = w;
				MarkAsChanged();
			}
		}
	}

	/// <summary>Height in pixels; a widget is never lower than 2.</summary>
	public int height
	{
		get { return mHeight; }
		set
		{
			int h = Mathf.Max(2, value);
			if (mHeight != h)
			{
				mHeight = h;
				MarkAsChanged();
			}
		}
	}

	/// <summary>Which point of the rectangle sits on the transform's position.</summary>
	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot != value)
			{
				mPivot = value;
				MarkAsChanged();
			}
		}
	}

	public virtual Texture mainTexture
	{
		get { return mTexture; }
		set
		{
			if (mTexture != value)
			{
				mTexture = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>True from a change until the widget is next drawn (it never is here).</summary>
	internal bool hasChanged { get { return mChanged; } }

	public void MarkAsChanged()
	{
		mChanged = true;
	}

	public override void Invalidate(bool includeChildren)
	{
		MarkAsChanged();
		base.Invalidate(includeChildren);
	}

	/// <summary>Puts the widget on whole pixels; sprites and textures also take their image's size.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		transform.localPosition = pos;
		MarkAsChanged();
	}

	/// <summary>The pivot as a fraction of the size: (0,0) = bottom left, (1,1) = top right.</summary>
	internal Vector2 pivotOffset
	{
		get
		{
			float x = (mPivot == Pivot.TopLeft || mPivot == Pivot.Left || mPivot == Pivot.BottomLeft) ? 0f :
				(mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) ? 1f : 0.5f;
			float y = (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) ? 0f :
				(mPivot == Pivot.TopLeft || mPivot == Pivot.Top || mPivot == Pivot.TopRight) ? 1f : 0.5f;
			return new Vector2(x, y);
		}
	}

	/// <summary>Corners in the widget's own space: bottom left, top left, top right, bottom right.</summary>
	internal Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth;
			float y0 = -po.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	/// <summary>The same corners in world space.</summary>
	internal Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			for (int i = 0; i < corners.Length; ++i) corners[i] = transform.TransformPoint(corners[i]);
			return corners;
		}
	}

	protected override void OnAnchor()
	{
		Transform t = transform;
		Transform space = t.parent;
		Vector3 pos = t.localPosition;
		Vector3 scale = t.localScale;
		if (scale.x == 0f || scale.y == 0f) return;

		// The current edges in the parent's space.
		Vector2 po = pivotOffset;
		float left = pos.x - po.x * mWidth * scale.x;
		float bottom = pos.y - po.y * mHeight * scale.y;
		float right = left + mWidth * scale.x;
		float top = bottom + mHeight * scale.y;

		if (leftAnchor.target) left = AnchorX(leftAnchor, space);
		if (rightAnchor.target) right = AnchorX(rightAnchor, space);
		if (bottomAnchor.target) bottom = AnchorY(bottomAnchor, space);
		if (topAnchor.target) top = AnchorY(topAnchor, space);

		int w = Mathf.Max(2, Mathf.RoundToInt((right - left) / scale.x));
		int h = Mathf.Max(2, Mathf.RoundToInt((top - bottom) / scale.y));
		pos.x = left + po.x * w * scale.x;
		pos.y = bottom + po.y * h * scale.y;
		t.localPosition = pos;
		width = w;
		height = h;
	}

	static float AnchorX(AnchorPoint anchor, Transform space)
	{
		Vector4 r = GetTargetRect(anchor.target, space);
		return r.x + (r.z - r.x) * anchor.relative + anchor.absolute;
	}

	static float AnchorY(AnchorPoint anchor, Transform space)
	{
		Vector4 r = GetTargetRect(anchor.target, space);
		return r.y + (r.w - r.y) * anchor.relative + anchor.absolute;
	}
}
