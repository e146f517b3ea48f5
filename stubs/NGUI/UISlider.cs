// Stands in for the UI widget plug-in's UISlider: a bar holding a value from 0 to 1, shown by its foreground's fill and its thumb's place.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	/// <summary>The slider whose onChange list is running.</summary>
	public static UISlider current;

	/// <summary>The sprite that fills as the value grows.</summary>
	public UIWidget foregroundWidget;

	/// <summary>Moved along the foreground to the point the value reaches.</summary>
	public Transform thumb;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	float mValue = 1f;

	/// <summary>0 to 1; a change updates the foreground and thumb and runs onChange.</summary>
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			ShowValue();
			UISlider previous = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = previous;
			}
		}
	}

	void ShowValue()
	{
		if (foregroundWidget == null) return;
		UISprite sprite = foregroundWidget as UISprite;
		if (sprite != null) sprite.fillAmount = mValue;
		if (thumb != null)
		{
			// Along the middle of the foreground, from its left edge (0) to its right edge (1).
			Vector3[] c = foregroundWidget.worldCorners;
			Vector3 left = (c[0] + c[1]) * 0.5f;
			Vector3 right = (c[2] + c[3]) * 0.5f;
			thumb.position = left + (right - left) * mValue;
		}
	}
}
