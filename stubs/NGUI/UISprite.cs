// Stands in for the UI widget plug-in's UISprite: a widget showing one named sprite of an atlas, with its draw type and fill amount (nothing is drawn).
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
		Advanced,
	}

	UIAtlas mAtlas;
	string mSpriteName;
	Type mType = Type.Simple;
	float mFillAmount = 1f;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			if (mAtlas != value)
			{
				mAtlas = value;
				MarkAsChanged();
			}
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName != value)
			{
				mSpriteName = value;
				MarkAsChanged();
			}
		}
	}

	public Type type
	{
		get { return mType; }
		set
		{
			if (mType != value)
			{
				mType = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>How much of a filled sprite shows, 0 to 1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mFillAmount != v)
			{
				mFillAmount = v;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// The atlas's data for spriteName. Where the atlas lacks it (the art is missing), a blank
	/// sprite of that name at the widget's own size; null when no sprite is named.
	/// </summary>
	public UISpriteData GetAtlasSprite()
	{
		if (string.IsNullOrEmpty(mSpriteName)) return null;
		UISpriteData data = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
		if (data != null) return data;
		UISpriteData blank = new UISpriteData();
		blank.name = mSpriteName;
		blank.width = mWidth;
		blank.height = mHeight;
		return blank;
	}

	/// <summary>A simple or filled sprite takes its sprite's size in pixels.</summary>
	public override void MakePixelPerfect()
	{
		if (mType == Type.Simple || mType == Type.Filled)
		{
			UISpriteData data = GetAtlasSprite();
			if (data != null && data.width > 0 && data.height > 0)
			{
				width = data.width;
				height = data.height;
			}
		}
		base.MakePixelPerfect();
	}
}
