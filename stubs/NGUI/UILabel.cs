// Stands in for the UI widget plug-in's UILabel: a widget that holds a line or block of text and its font size (nothing is drawn).
using UnityEngine;

public class UILabel : UIWidget
{
	string mText = "";
	int mFontSize = 16;
	int mMaxLineCount = 0;

	/// <summary>The text shown; null is kept as an empty string.</summary>
	public string text
	{
		get { return mText; }
		set
		{
			string v = value ?? "";
			if (mText != v)
			{
				mText = v;
				MarkAsChanged();
			}
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			int v = Mathf.Clamp(value, 0, 256);
			if (mFontSize != v)
			{
				mFontSize = v;
				MarkAsChanged();
			}
		}
	}

	/// <summary>Most lines the text may wrap to; 0 = no limit.</summary>
	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set
		{
			int v = Mathf.Max(0, value);
			if (mMaxLineCount != v)
			{
				mMaxLineCount = v;
				MarkAsChanged();
			}
		}
	}

	/// <summary>Asks for the text to be laid out again.</summary>
	public void SetDirty()
	{
		MarkAsChanged();
	}
}
